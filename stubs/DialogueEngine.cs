// Stand-in for the dialogue engine that Dialogue derives from (_crDialogue with its lines, actors,
// requirements and keys) and for its game keys (crGameKeys, saved as plain text), written from
// the scripts' calls.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// A list that the scripts read with length.
public class crList<T> : List<T>
{
	public int length { get { return Count; } }
}

public class crActor
{
	public string name, portrait;
	public crActor(string name, string portrait) { this.name = name; this.portrait = portrait; }
}

public class crDialogueReq
{
	public string kind, name;
	public float value;
	public int redir;
}

public class crDialogueKey
{
	public string kind, name, value;
}

public class crDialogueLine
{
	public int id, who;
	public crList<string> line = new crList<string>();
	public crList<int> next = new crList<int>();
	public List<crDialogueReq> requirements = new List<crDialogueReq>();
	public List<crDialogueKey> keys = new List<crDialogueKey>();
}

public class crKeyVal
{
	string name;
	public int value;
	public crKeyVal(string name, int value) { this.name = name; this.value = value; }
	public string getName() { return name; }
}

public class crGameKeys
{
	public List<crKeyVal> allKeys = new List<crKeyVal>();

	public void setValue(string name, int value)
	{
		crKeyVal key = allKeys.Find(k => k.getName() == name);
		if(key == null) allKeys.Add(new crKeyVal(name, value));
		else key.value = value;
	}

	// 0 when unset.
	public int getValue(string name)
	{
		crKeyVal key = allKeys.Find(k => k.getName() == name);
		return key == null ? 0 : key.value;
	}

	public bool doesHave(string name, int value) { return getValue(name) == value; }

	// Saved as "name<TAB>value" rows in <name>.keys in the working folder.
	public void save(string name) { File.WriteAllLines(name + ".keys", allKeys.ConvertAll(k => k.getName() + "\t" + k.value)); }

	public void load(string name)
	{
		if(!File.Exists(name + ".keys")) return;
		foreach(string row in File.ReadAllLines(name + ".keys"))
		{
			string[] parts = row.Split('\t');
			setValue(parts[0], int.Parse(parts[1]));
		}
	}
}

public static class UDEData
{
	// The keys that requirements check and set keys change.
	public static crGameKeys GameKeys;
}

public abstract class _crDialogue : MonoBehaviour
{
	// The dialogue file, under Resources/dialogue/, that the first StartDialogue opens.
	public string fileName;
	public GameObject parent;
	public bool _Active, FileIsLoaded;
	public int maxLinesToShow;
	public string[] linesToShow;
	public int lastIdCreated = -1;
	public crList<crDialogueLine> lines = new crList<crDialogueLine>();
	public crList<crActor> actors = new crList<crActor>();
	public crDialogueLine currentLine;

	// Opens the file the first time; later talks go on from the current line.
	public void StartDialogue(int id)
	{
		_Active = true;
		if(!FileIsLoaded) OpenFile(fileName, id);
	}

	public abstract bool OpenFile(string fn, int startAt);

	public void addLine(int id, bool isChoice)
	{
		currentLine = new crDialogueLine { id = id };
		currentLine.next.Add(id + 1);
		lines.Add(currentLine);
		lastIdCreated = id;
	}

	// Makes line id current, or its redirect where a requirement is unmet, and applies its keys.
	// A missing id ends the dialogue.
	public int Speak(int id)
	{
		currentLine = lines.Find(l => l.id == id);
		if(currentLine == null) return -1;
		foreach(crDialogueReq requirement in currentLine.requirements)
			if(!Met(requirement)) return Speak(requirement.redir);
		foreach(crDialogueKey key in currentLine.keys)
		{
			if(key.kind == "set") UDEData.GameKeys.setValue(key.name, int.Parse(key.value));
			else gameObject.SendMessage("ProcessKeys", key.kind + " " + key.name + " " + key.value, SendMessageOptions.DontRequireReceiver);
		}
		linesToShow = currentLine.line.ToArray();
		return id;
	}

	public virtual int Speak() { return Speak(IDOfNextLine()); }

	bool Met(crDialogueReq requirement)
	{
		int value = UDEData.GameKeys.getValue(requirement.name);
		if(requirement.kind == "has") return value == requirement.value;
		if(requirement.kind == "not") return value != requirement.value;
		Debug.Log("Unknown requirement kind: " + requirement.kind);
		return true;
	}

	// The first next line where it exists, else -1.
	public int IDOfNextLine()
	{
		int id = currentLine.next[0];
		return lines.Exists(l => l.id == id) ? id : -1;
	}

	public string currentText() { return string.Join("\n", currentLine.line); }
	public bool HasEnded() { return currentLine == null; }
	public void EndDialogue() { currentLine = null; }
	public void OnDialogueStarted() { _Active = true; }
	public virtual void OnDialogueEnded() { }

	public virtual void _OnDialogueEnded()
	{
		_Active = false;
		OnDialogueEnded();
	}
}
