/*
 * Shows a branching conversation in a shared world panel when the attached Encounter fires.
 * Interact starts the dialogue at startAt, and OpenFile parses a tab-separated script from
 * Resources into actors and lines. DrawDialogue places and scales up the panel, then raises
 * DialogueStarted. The current text is word-wrapped into pages by BuildPages, and every Speak
 * refreshes it. When the panel's transition completes, the parchment color is restored and
 * DialogueEnded fires.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Encounter))]
public class Dialogue : _crDialogue
{
	public delegate void DialogueDelegate(Dialogue dialogue);
	public static event DialogueDelegate DialogueStarted;
	public static event DialogueDelegate DialogueEnded;
	
	public int startAt;
	int pageNumber;
	/// <summary>
	/// Wrap width is in the units the FontStore font measures, and page height is counted in
	/// wrapped lines.
	/// </summary>
	float lineLength = 515;
	int linesPerPage = 20;
	List<string> pages;
	int previousID;
	
	Transform interactingCharacter;
	public bool disableDismissal, disableFacing;
	public bool pauseAllNPCs;
	
	/// <summary>
	/// Color.clear marks that the parchment's own color hasn't been saved yet.
	/// </summary>
	Color parchmentColor = Color.clear;
	UIBistateInteractivePanel dialoguePanel;
	SpriteText npcText;
	bool blockInputBriefly = false;
	
	public void Start()
	{
		dialoguePanel = WorldGUI.dialoguePanel;
		npcText = WorldGUI.npcText;
		pages = new List<string>();
		Encounter encounter = GetComponent<Encounter>();
		if(encounter) encounter.Interact += Interact;
		// Set before any OpenFile call, which sizes linesToShow from this value.
		maxLinesToShow = 50;
	}

	public void Interact(Transform character)
	{
		if(!parent) parent = character.gameObject;
		print("dialogue accesssed on " + gameObject.name);
		// Only one dialogue uses the shared panel at a time; a second interaction while it shows
		// is ignored.
		if(WorldGUI.dialoguePanel.IsShowing) return;
		
		UDEData.GameKeys = Persistent.data.keys;
		
		StartDialogue(startAt);
		if(!HasEnded())   StartCoroutine(DrawDialogue(character));
		if(disableDismissal) dialoguePanel.dismissOnOutsideClick = false;
	}
		
	public IEnumerator DrawDialogue(Transform character)
	{
		print("drawing dialogue");
		var leftSide = WorldGUI.guiCamera.ScreenToWorldPoint( new Vector3(100, Screen.height/2+241,20));
		leftSide.x +=9;
		var rightSide = WorldGUI.guiCamera.ScreenToWorldPoint( new Vector3(Screen.width-665, Screen.height/2+241,20));
		rightSide.x -= 9;
		
		var correctSide = leftSide;
		// The panel goes on the side opposite the speaker: an NPC in the left half of the screen
		// gets the right-hand position.
		if(Camera.main.WorldToScreenPoint(transform.position).x < Screen.width/2) correctSide = rightSide;
			
		WorldGUI.dialoguePanel.transform.position = correctSide;
		WorldGUI.dialoguePanel.Reveal();
		UIButton parchment = WorldGUI.parchment;
		
		if(parchmentColor == Color.clear)
			parchmentColor = parchment.color;
		
		// The wait below covers the whole scale-up.
		float duration = 1f;
		AnimateScale.Do(WorldGUI.dialoguePanel.gameObject, EZAnimation.ANIM_MODE.FromTo, 
            new Vector3(0.1f,0.1f,0.1f), new Vector3(1f,1f,1f), EZAnimation.elasticOut, duration, 0, null, null);
		
		WorldGUI.dialoguePanel.Reveal();
		ToggleConversationFeatures();
		yield return new WaitForSeconds(duration);
		
		// Registered only after the scale-up wait; when the panel's transition completes,
		// PanelTransitionCompleteDelegate restores the parchment color and ends the dialogue.
		dialoguePanel.AddTempTransitionDelegate(PanelTransitionCompleteDelegate);
		if(DialogueStarted != null)
			DialogueStarted(this);
	}
	
	/// <summary>
	/// Splits text into pages of at most linesPerPage wrapped lines, measuring words with the
	/// panel's font. Blank source lines are dropped, and every kept line starts with a tab and ends
	/// with a newline. A word that pushes the measured width past lineLength moves to a new line
	/// or, once the count passes 20, starts a new page. For example, a line begun with curLine at
	/// 21 first pushes the finished page and restarts the count at 1.
	/// </summary>
	void BuildPages(string fromText)
	{
		pages = new List<string>();
		string[] words;
		string[] lines = fromText.Split( new char[] {'\n'} );
		int curLine = 1;
		string curPage = "";
		SpriteFont font = FontStore.GetFont(WorldGUI.npcText.font);
				
		foreach(string line in lines)
		{
			if(line.Trim() == string.Empty) continue;
			
			if(curLine > linesPerPage)
			{
				pages.Add(string.Copy(curPage));
				curPage = string.Empty;
				curLine = 1;
			}
			
			words = line.Split(' ');
			
			curPage += "\t";
			string testString = "";
			foreach(string word in words)
			{
				string addWord = word.Trim();
				testString = testString + addWord + " ";
				float width = font.GetWidth(testString);
				if(width > lineLength)
				{
					curLine++;
					if(curLine > linesPerPage)
					{
						pages.Add(string.Copy(curPage));
						testString = addWord + " ";
						curPage = testString;
						curLine = 1;
					}
					else
					{
						testString = "\n" + addWord + " ";
						curPage += testString;
					}
				}				
				else
				{
					curPage += addWord + " ";
				}
			}
			
			curPage += "\n";
			curLine ++;
		}
		if(curPage != string.Empty)
		{
			pages.Add(string.Copy(curPage));
		}
		pageNumber = 0;
	}
	
	public void ToggleConversationFeatures()
	{
		if (!HasEnded() && _Active)
		{
			BuildPages(currentText());	
			npcText.Text = pages[pageNumber];
			// Calls the base Speak rather than the override, so it doesn't re-enter this method.
			if(IDOfNextLine () != -1) base.Speak();	
		}
	}
	
	public override int Speak()
	{
		int res = base.Speak();
		ToggleConversationFeatures();
		return res;
	}
	

	public void PanelTransitionCompleteDelegate(UIPanelBase panel, EZTransition transition)
	{
		WorldGUI.parchment.color = parchmentColor;
		_OnDialogueEnded();
	}
	
	public override void OnDialogueEnded()
	{
		dialoguePanel.dismissOnOutsideClick = true;
		WorldGUI.dialoguePanel.Dismiss();
		UIManager.instance.FocusObject = null;
	}
	
	/// <summary>
	/// Parses a script loaded from Resources/dialogue. Lines are trimmed, and empty lines and those
	/// starting with // are skipped. A bracketed command must be followed by a tab, except
	/// [actors]. mode records the section: 0 reads actor rows, 1 adds plain text to the current
	/// line and 2 reads choices. The load fails when the file, every line or every actor is
	/// missing; otherwise the dialogue starts and speaks from startAt.
	/// </summary>
	public override bool OpenFile(string fn, int startAt)
	{
		TextAsset fileData;
		string[] fileLines = new string[0], tokens;
		int curActor = 0;
				
		FileIsLoaded = false;
		int mode = 0;
		
		fileData = Resources.Load("dialogue/"+fn, typeof(TextAsset)) as TextAsset;
		if (!fileData) 
		{
			Debug.Log("Could not load file: " + fn);
			EndDialogue();
			return false;
		}
		
		fileLines = fileData.text.Split(new char[] {'\n'});
		
		linesToShow = new string[maxLinesToShow];
		
		foreach (string aLine in fileLines)
		{
			string line = aLine.Trim();
	        
			if(line == string.Empty || line.IndexOf("//") == 0)
			{
	            continue;
	        }
			
			// A bare [line] or [choice] gets the id after the last one created.
			if(line=="[line]" || line == "[choice]") line+="\t"+(lastIdCreated+1); //temp solution to prevent a syntax error
			// Trim drops the tab of an empty [who], which reuses the previous speaker.
			if(line=="[who]") line+="\t";
			
			if(line[0] == '[' && line.IndexOf("]\t") == -1 && line.ToLower().IndexOf("[actors]") == -1)
			{
				Debug.Log ("Syntax Error on line #" + lastIdCreated +"\n"+line);
				continue;
			}
			tokens = line.Split("\t"[0]);
			tokens[0] = tokens[0].ToLower();

			string command = tokens[0].Trim();

			if(command == "[actors]")
			{
				mode = 0;
			}
			else if(command == "[line]")
			{
				mode = 1;
				addLine(int.Parse(tokens[1]), false);
			}
			else if(command == "[choice]")
			{
				mode = 2;
				addLine(int.Parse(tokens[1]), true);
			}
			else if(command == "[who]")
			{
				if(currentLine != null)
				{
					if(tokens[1] == string.Empty)
						currentLine.who = curActor;
					else
						currentLine.who = int.Parse(tokens[1]);
					curActor = currentLine.who;
				}
			}
			else if(command == "[next]")
			{
				if(currentLine != null)
				{
					currentLine.next[0] = (int.Parse(tokens[1]));
				}
			}
			else if(command == "[require]")
			{
				
				if(currentLine != null)
				{
					for(int i = 1; i < tokens.Length; ++i)
					{
						// Each tab-separated token holds space-separated kind, name, value and
						// redirect id; for example, "a b 2 5" gives kind a, name b, value 2 and
						// redir 5.
						var args = tokens[i].Split(" "[0]);
						if(args.Length < 4 || args.Length % 4 != 0)
						{
							Debug.Log ("Syntax Error for [REQUIRE] on line #" + lastIdCreated +"\n"+tokens[i]);
							continue;
						}
						var requirement = new crDialogueReq();
						requirement.kind = args[0];
						requirement.name = args[1];
						requirement.value = float.Parse(args[2]);
						requirement.redir = int.Parse(args[3]);
						currentLine.requirements.Add(requirement);
					}
				}
			}
			else if(command == "[keys]")
			{
				
				if(currentLine != null)
				{
					for(int i = 1; i < tokens.Length; ++i)
					{
						// Same layout without the redirect: kind, name and value, with the value
						// kept as a string.
						var args = tokens[i].Split(" "[0]);
						if(args.Length < 3 || args.Length % 3 != 0)
						{
							Debug.Log ("Syntax Error for [KEY] on line #" + lastIdCreated +"\n"+tokens[i]+
								" with arg length of "+args.Length);
							continue;
						}
						var key = new crDialogueKey();
						key.kind = args[0];
						key.name = args[1];
						key.value = args[2];
						currentLine.keys.Add(key);
					}
				}
			}
			else
			{
				switch(mode)
				{
				case 0:
				// An actor row is a name and a portrait file under portraits/, separated by a tab.
				string[] parts = line.Split("\t"[0]);
				var actor = new crActor(parts[0].Trim(), "portraits/"+parts[1]);
				actors.Add(actor);
				break;
				case 1:
				currentLine.line.Add(line);
				break;
				case 2:
				if(currentLine != null)
				{
					currentLine.line.Add(tokens[1]);
					if(currentLine.line.length == currentLine.next.length)
						currentLine.next[0] = (int.Parse(tokens[0]));
					else currentLine.next.Add(int.Parse(tokens[0]));
				}
				
				break;
				}
			}
		}
		
		if(lines.length == 0)
		{
			print("No dialogue was defined for this dialogue...");
			return false;
		}
		if(actors.length == 0)
		{
			print("No actors were defined for participation in this dialogue...");
			return false;
		}
		
		FileIsLoaded = true;
		OnDialogueStarted();
		
		Speak(startAt);
		
		return true;
	}
	
	public override void _OnDialogueEnded()
	{
		base._OnDialogueEnded();
		if(DialogueEnded != null)
			DialogueEnded(this);
	}
	
	/// <summary>
	/// Unsubscribes from the Encounter so a destroyed dialogue isn't invoked.
	/// </summary>
	public void OnDestroy()
	{
		Encounter encounter = GetComponent<Encounter>();
		if(encounter) encounter.Interact -= Interact;
	}
}
