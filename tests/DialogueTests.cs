/*
 * Exercises the dialogue system end to end through World's scene builders and helpers: Talk opens
 * the dialogue panel, Click closes it, and Run and Hold advance frames. Each fact checks the page
 * written to WorldGUI.npcText, where the panel sits, that a talk pauses movement, how spoken keys
 * change Persistent.data and an NPC's orders, and that game keys survive a save and a world reset.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogueTests : World
{
	[Fact]
	public void TalkShowsTheLineAwayFromTheSpeakerAClickEndsItAndTheNextTalkGoesOn()
	{
		Scene scene = Lobby();
		int ended = 0;
		Dialogue.DialogueDelegate count = dialogue => ended++;
		// DialogueEnded is static, so the handler outlives this test; the finally block removes it
		// so other tests do not count into it.
		Dialogue.DialogueEnded += count;
		try
		{
			Talk();
			Assert.True(WorldGUI.dialoguePanel.IsShowing);
			// Each line of a page starts with a tab and ends with a space and a newline.
			Assert.Equal("\tGood morning! Did you doze off in the lobby again? \n", WorldGUI.npcText.Text);
			Vector3 speakerOnTheRight = WorldGUI.dialoguePanel.transform.position;
			Click();
			Assert.False(WorldGUI.dialoguePanel.IsShowing);
			Assert.Equal(1, ended);
			// Moving the manager to x = -1 puts the speaker on the other side, so the panel is
			// expected at a different x.
			scene.manager.transform.position = new Vector3(-1, 0, 0);
			Talk();
			Assert.Equal("\tSorry, where is the break room? \n\tI was only resting my eyes. \n", WorldGUI.npcText.Text);
			Assert.NotEqual(speakerOnTheRight.x, WorldGUI.dialoguePanel.transform.position.x);
		}
		finally
		{
			Dialogue.DialogueEnded -= count;
		}
	}

	[Fact]
	public void DialoguePausesThePlayerAndTheSpeakerUntilItEnds()
	{
		Scene.Gui();
		Scene.Place<Persistent>("Persistent", 0, 0);
		MainCamera(new Vector3(0, 10, -10), 45);
		IndoorController player = Scene.Player(0, 0.3f, true);
		// The bystander's route runs through the hall, so it would move if dialogue paused only
		// the speaker.
		Waypoint desk = Scene.Waypoint("Desk", 1, 0, 0), hall = Scene.Waypoint("Hall", 1, 20, 0);
		Scene.Link(desk, hall);
		NPCController npc = Scene.Npc("Manager", 1, 0, desk.transform, "manager");
		NPCController bystander = Scene.Npc("Valet", -3, 0, hall.transform, "manager");
		npc.GetComponent<Dialogue>().disableDismissal = true;
		npc.GetComponent<Dialogue>().pauseAllNPCs = true;
		Run(0.1f);
		Talk();
		Vector3 npcAt = npc.transform.position, playerAt = player.transform.position, bystanderAt = bystander.transform.position;
		// The pointer sits above the centre of the stub's 1024 by 768 screen, so holding the
		// button would walk the player if it were not paused; with disableDismissal set, the
		// clicks must not close the panel either.
		Input.mousePosition = new Vector3(512, 500, 0);
		Hold(KeyCode.Mouse0, 0.5f);
		Assert.True(WorldGUI.dialoguePanel.IsShowing);
		Assert.Equal(npcAt, npc.transform.position);
		Assert.Equal(playerAt, player.transform.position);
		Assert.Equal(bystanderAt, bystander.transform.position);
		WorldGUI.dialoguePanel.Dismiss();
		Hold(KeyCode.Mouse0, 0.5f);
		Assert.NotEqual(npcAt, npc.transform.position);
		Assert.NotEqual(bystanderAt, bystander.transform.position);
		Assert.NotEqual(playerAt, player.transform.position);
	}

	[Fact]
	public void LongTextIsWrappedAndPagedByTwentyLinesAndAMissingFileOpensNoPanel()
	{
		string words = string.Join(" ", Enumerable.Repeat("abcde", 10));
		string lines = string.Join("\n", Enumerable.Range(1, 24).Select(i => "line " + i));
		// Written under Resources beside the program, where the stub's Resources.Load reads text
		// files.
		File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "dialogue", "long.txt"), "[Actors]\nClerk\tclerk.png\n[line]\t0\n[who]\t0\n" + words + "\n" + lines);
		Scene scene = Lobby();
		scene.manager.GetComponent<Dialogue>().fileName = "long";
		Talk();
		string page = WorldGUI.npcText.Text;
		Assert.Equal(20, page.Count(c => c == '\n'));
		Assert.StartsWith("\t" + string.Join(" ", Enumerable.Repeat("abcde", 8)) + " \nabcde abcde \n", page);
		Assert.EndsWith("\tline 18 \n", page);
		Click();
		// No file exists for this name, so the door's talk finds nothing to show and the panel
		// stays closed.
		scene.managersDoor.GetComponent<Dialogue>().fileName = "missing";
		scene.player.transform.position = new Vector3(-0.3f, 0, 1.2f);
		Talk();
		Assert.False(WorldGUI.dialoguePanel.IsShowing);
	}

	[Fact]
	public void SpokenKeysSendTheNpcOnAndUnlockTheDoorOnlyAfterTheManagerTalked()
	{
		Scene scene = Lobby();
		string doorKey = "Test" + scene.managersDoor.GetComponent<AssignUniqueID>().readOnlyID;
		Vector3 byTheDoor = new Vector3(-0.3f, 0, 1.2f);
		scene.player.transform.position = byTheDoor;
		Talk();
		Assert.Equal("\tThe door is locked. The manager has the key. \n", WorldGUI.npcText.Text);
		Click();
		Assert.Equal(2, Persistent.data.doorKeys.getValue(doorKey));
		// The stub's eulerAngles gives degrees in [0, 360), where a small negative turn reads near
		// 360, so the angle goes through Signed before it is compared with 0.
		Assert.Equal(0, Signed(scene.managersDoor.transform.eulerAngles.y), 1);
		scene.player.transform.position = Vector3.zero;
		Talk();
		Click();
		Talk();
		Click();
		// Two talks with the manager send him on toward the break room.
		Assert.Same(scene.breakRoom.transform, scene.manager.destination);
		// The door's line checks its requirement as the talk moves on, so this talk unlocks it.
		scene.player.transform.position = byTheDoor;
		Talk();
		Click();
		Assert.Equal(1, Persistent.data.doorKeys.getValue(doorKey));
		Talk();
		Assert.Equal("\tThe manager's key turns in the lock. \n", WorldGUI.npcText.Text);
		// After the manager's talks the door's key drops from 2 to 1, and the next talk at the
		// door turns it open to 95 degrees.
		Assert.Equal(95, scene.managersDoor.transform.eulerAngles.y, 1);
		// Keys can be fed to ProcessKeys directly by message, without any talk.
		scene.manager.gameObject.SendMessage("ProcessKeys", "updateorders exit now", SendMessageOptions.DontRequireReceiver);
		Assert.Equal(NPCController.orders.Exit, scene.manager.currentOrders);
	}

	[Fact]
	public void ManagersLastLineWakesThePlayerWhoGetsControlBackAfterFiveSeconds()
	{
		Scene scene = Lobby();
		Talk();
		Click();
		Vector3 before = scene.player.transform.position;
		Hold(KeyCode.Space, 0.05f);
		// Worked timing: 0.05 + 1 + 3.8 = 4.85 seconds after Space the controller is still off,
		// and at 5.35 seconds it is back on.
		Run(1);
		Assert.False(scene.player.controller.enabled);
		Assert.Equal(before - new Vector3(0.17f, 0.28f, 0.60f), scene.player.transform.position);
		Run(3.8f);
		Assert.False(scene.player.controller.enabled);
		Run(0.5f);
		Assert.True(scene.player.controller.enabled);
	}

	[Fact]
	public void GameKeysAreSavedLoadedByTheFirstPersistentAndListedByItem()
	{
		try
		{
			Persistent keeper = Scene.Place<Persistent>("Persistent", 0, 0);
			keeper.keys.setValue("itemLamp", 1);
			keeper.keys.setValue("ITEMKey", 2);
			keeper.keys.setValue("talkedToManager", 1);
			keeper.doorKeys.setValue("Lobby3", 2);
			keeper.StartCoroutine(keeper.SaveKeys());
			Engine.ResetWorld();
			Persistent loaded = Scene.Place<Persistent>("Persistent", 0, 0);
			Assert.Equal(2, loaded.keys.getValue("ITEMKey"));
			Assert.Equal(2, loaded.doorKeys.getValue("Lobby3"));
			// Only names starting with "item" are listed, in any letter case and in the order they
			// were set; "talkedToManager" is left out.
			Assert.Equal(new[] { "itemLamp", "ITEMKey" }, loaded.GetItemKeys().ConvertAll(k => k.getName()));
			Run(1);
			TextWriter errors = new StringWriter(), stderr = Console.Error;
			Console.SetError(errors);
			// Standard error is captured while the second Persistent is placed, so the check at
			// the end shows the duplicate is removed without an error.
			Persistent copy = Scene.Place<Persistent>("Copy", 0, 0);
			Console.SetError(stderr);
			Run(0.05f);
			// Compares with == so the engine's null check for destroyed objects applies;
			// Assert.Null would look only at the reference.
			Assert.True(copy == null);
			Assert.Same(loaded, Persistent.data);
			Assert.Empty(errors.ToString());
		}
		finally
		{
			// The save writes these two files to the working directory, and the finally block
			// deletes them so later tests start with no saved keys.
			File.Delete("default.keys");
			File.Delete("default_doors.keys");
		}
	}
}
