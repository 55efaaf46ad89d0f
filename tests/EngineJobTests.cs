/*
 * Checks the engine-driven scripts one at a time, each in a small scene built with World's helpers
 * and advanced frame by frame with Run, Hold or Engine.RunFrame. The facts cover pointer and
 * keyboard control of the player, Space and entry triggers on encounters, the camera rig, NPC
 * setup and waypoint routing, and timed props, movie and spin. A final fact shows that Timer
 * counts wall-clock time, which is why the rig test puts real sleeps between its frames.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class EngineJobTests : World
{
	[Fact]
	public void HoldingTheButtonTurnsAndMovesThePlayerTowardThePointer()
	{
		MainCamera(new Vector3(0, 10, -10), 45);
		IndoorController player = Scene.Player(0, 0, true);
		Run(0.1f);
		// The pointer is 60 pixels right of the screen centre (512, 384), so the player turns
		// toward +x and walks that way.
		Input.mousePosition = new Vector3(572, 384, 0);
		Hold(KeyCode.Mouse0, 0.25f);
		Assert.True(player.transform.forward.x > 0.3f);
		Assert.True(player.transform.position.magnitude > 0.5f);
		Vector3 released = player.transform.position;
		// Once the button is released the player stops, moving less than 0.01 in a further second.
		Run(1);
		Assert.True(Vector3.Distance(released, player.transform.position) < 0.01f);
	}

	[Fact]
	public void SpaceActsOnEncountersInReachOncePerCooldown()
	{
		Scene.Player(0, 0, true);
		Encounter near = Scene.Place<Encounter>("Near", 0.8f, 0, e => e.gameObject.AddComponent<SphereCollider>());
		Encounter far = Scene.Place<Encounter>("Far", 3, 0, e => e.gameObject.AddComponent<SphereCollider>());
		int nearCount = 0, farCount = 0;
		near.Interact += agent => nearCount++;
		far.Interact += agent => farCount++;
		Hold(KeyCode.Space, 1);
		Run(0.1f);
		// Held for a full second, Space would act every frame without a cooldown; two to four
		// calls show it repeats only after the cooldown. The encounter 3 away is out of reach and
		// never fires.
		Assert.InRange(nearCount, 2, 4);
		Assert.Equal(0, farCount);
	}

	[Fact]
	public void RigFollowsThePlayerZoomsWithinItsLimitsAndTurns()
	{
		// The Timer counts wall-clock time, so the zoom loop below sleeps between frames to give
		// it real time to measure.
		Scene.Place<Timer>("Timer", 0, 0);
		Scene.Player(4, 0, true);
		IndoorCamera rig = Scene.Place<IndoorCamera>("Rig", 0, 0);
		Camera camera = MainCamera(new Vector3(0, 0, -10), 0);
		camera.transform.parent = rig.transform;
		Run(2);
		// After two seconds the rig has moved toward the player at x = 4 but not reached it.
		Assert.InRange(rig.transform.position.x, 0.1f, 3.9f);
		Input.SetKey(KeyCode.W, true);
		for(int i = 0; i < 30; i++)
		{
			Thread.Sleep(10);
			Engine.RunFrame(0.05f);
		}
		Input.SetKey(KeyCode.W, false);
		// The camera starts 10 from the rig; holding W zooms it in, and it stays between 5 and 8.
		Assert.InRange(Vector3.Distance(camera.transform.position, rig.transform.position), 5, 8);
		Hold(KeyCode.RightArrow, 0.5f);
		// Right arrow turns the rig about Y, ending at 10 degrees after half a second.
		Assert.Equal(10, rig.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void EncounterFiresOnPlayerEntryButNotOnAnNpcUnlessAsked()
	{
		List<string> met = new List<string>();
		Encounter encounter = Scene.Place<Encounter>("Doorway", 0, 0, e => {
			e.gameObject.AddComponent<SphereCollider>();
			e.triggerOnEntrance = true;
			e.triggerOnPlayer = true;
		});
		encounter.Interact += agent => met.Add(agent.name);
		GameObject npc = Scene.Make("Valet", 5, 0);
		npc.tag = "NPC";
		npc.AddComponent<Rigidbody>();
		npc.AddComponent<CapsuleCollider>();
		npc.SetActive(true);
		IndoorController player = Scene.Player(-5, 0, true);
		Run(0.1f);
		npc.transform.position = Vector3.zero;
		Run(0.2f);
		// An NPC entering does not fire the encounter while triggerOnNPC is off.
		Assert.Empty(met);
		player.transform.position = new Vector3(0.3f, 0, 0);
		Run(0.2f);
		Assert.Equal(new[] { "Player" }, met);
		// The NPC is first moved out, then back in, so that it makes a fresh entry once
		// triggerOnNPC is on.
		npc.transform.position = new Vector3(5, 0, 0);
		encounter.triggerOnNPC = true;
		Run(0.1f);
		npc.transform.position = Vector3.zero;
		Run(0.2f);
		Assert.Equal(new[] { "Player", "Valet" }, met);
	}

	[Fact]
	public void EncounterWithATimeFiresOnceWithNoAgent()
	{
		List<Transform> met = new List<Transform>();
		Scene.Place<Encounter>("Alarm", 0, 0, e => e.triggerAfterTime = 2).Interact += agent => met.Add(agent);
		Scene.Place<Encounter>("Doorway", 9, 0, e => {
			e.triggerOnEntrance = true;
			e.triggerAfterTime = 2;
		}).Interact += agent => met.Add(agent);
		// Worked timing: nothing fires by 1.8 seconds, and by 4.8 seconds there is one call with a
		// null agent, so the doorway, also set to trigger on entrance, never adds to the list.
		Run(1.8f);
		Assert.Empty(met);
		Run(3);
		Assert.Equal(new Transform[] { null }, met);
	}

	[Fact]
	public void ConfigureNpcSetsUpTheNpcThenRemovesItself()
	{
		NPCController npc = Scene.Npc("Valet", 0, 0, null, "manager");
		Run(0.05f);
		GameObject o = npc.gameObject;
		Assert.Equal(1.5f, npc.navAgent.speed);
		Assert.Equal(0.5f, npc.navAgent.stoppingDistance);
		Assert.NotNull(npc.animator.runtimeAnimatorController);
		Assert.True(o.GetComponent<Rigidbody>().isKinematic);
		Assert.True(o.GetComponent<CapsuleCollider>().isTrigger);
		Assert.Equal(0.22f, o.GetComponent<CapsuleCollider>().radius);
		Assert.Equal("NPC", o.tag);
		// Compares with == so a destroyed component counts as null.
		Assert.True(o.GetComponent<ConfigureNPC>() == null);
	}

	[Fact]
	public void NpcWalksToTheNextWaypointAndWaitsThere()
	{
		Waypoint start = Scene.Waypoint("Start", 0, 0, 1), next = Scene.Waypoint("Next", 4, 0, 6);
		Scene.Link(start, next);
		NPCController npc = Scene.Npc("Valet", 0, 0, start.transform, "manager");
		Run(7);
		// Within 0.6, a little over the stopping distance of 0.5 checked in the test above.
		Assert.True(Vector3.Distance(npc.transform.position, next.transform.position) < 0.6f);
		Vector3 arrived = npc.transform.position;
		Run(2);
		Assert.True(Vector3.Distance(arrived, npc.transform.position) < 0.01f);
	}

	[Fact]
	public void NextWaypointIsTheForwardMostLinkAndAZoneRepeatsItsSteps()
	{
		Waypoint here = Scene.Waypoint("Here", 0, 0, 0), right = Scene.Waypoint("Right", 5, 0, 0), ahead = Scene.Waypoint("Ahead", 1, 5, 0);
		here.linkedWaypoints.AddRange(new[] { right, ahead });
		here.zoneX = here.zoneZ = 2;
		here.zoneSteps = 2;
		NPCController npc = Scene.Make("Valet", 0, 0).AddComponent<NPCController>();
		Run(0.05f);
		// zoneSteps is 2, so the NPC gets this same waypoint twice before moving on to the link
		// that lies most in its forward direction.
		Assert.Same(here, here.GetNextWaypointFor(npc));
		Assert.Same(here, here.GetNextWaypointFor(npc));
		Assert.Same(ahead, here.GetNextWaypointFor(npc));
		// Right has no links of its own, so it yields null.
		Assert.Null(right.GetNextWaypointFor(npc));
	}

	[Fact]
	public void WaypointLinksAreUnlinkedOnDestroyAndPrunedWhenDrawn()
	{
		Waypoint a = Scene.Waypoint("A", 0, 0, 0), b = Scene.Waypoint("B", 1, 0, 0), c = Scene.Waypoint("C", 2, 0, 0);
		Scene.Link(a, b);
		a.linkedWaypoints.Add(c);
		Object.Destroy(b.gameObject);
		Run(0.05f);
		// Destroying B removes it from A's list, since Link joined them.
		Assert.Equal(new[] { c }, a.linkedWaypoints);
		Object.Destroy(c.gameObject);
		Run(0.05f);
		// C was added to A's list directly, so destroying it leaves its entry behind until
		// OnDrawGizmos prunes it.
		Assert.Single(a.linkedWaypoints);
		a.OnDrawGizmos();
		Assert.Empty(a.linkedWaypoints);
		b = Scene.Waypoint("B", 1, 0, 0);
		Scene.Link(a, b);
		a.ResetConnections();
		Assert.Empty(a.linkedWaypoints);
	}

	[Fact]
	public void MoviePlaysPausesThenPlaysAgain()
	{
		MovieTexture movie = new MovieTexture();
		Scene.Place<PlayAutomatically>("World Map", 0, 0, map => map.gameObject.AddComponent<Renderer>().material = new Material { mainTexture = movie });
		Run(0.2f);
		// Playing at 0.2 seconds, paused by 1.2, and playing again by 10.2.
		Assert.True(movie.isPlaying);
		Run(1);
		Assert.False(movie.isPlaying);
		Run(9);
		Assert.True(movie.isPlaying);
	}

	[Fact]
	public void RotateSlowTurnsFourDegreesASecondPerAmount()
	{
		RotateSlow globe = Scene.Place<RotateSlow>("Globe", 0, 0, spin => spin.Xamount = spin.Zamount = 0);
		Run(5);
		// Worked number: five seconds at four degrees a second gives 20 degrees, with the X and Z
		// amounts set to zero so only Y turns.
		Assert.Equal(20, globe.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void TimedPropAppearsThenGoes()
	{
		WaitAndDestroy confetti = Scene.Place<WaitAndDestroy>("Confetti", 0, 0, prop => {
			prop.gameObject.AddComponent<Renderer>();
			prop.durationToVisible = 2;
			prop.duration = 3;
		});
		// Worked timing: hidden at 1 second, visible at 3, and destroyed by 5.5.
		Run(1);
		Assert.False(confetti.renderer.enabled);
		Run(2);
		Assert.True(confetti.renderer.enabled);
		Run(2.5f);
		Assert.True(confetti == null);
	}

	[Fact]
	public void TimerMeasuresWallClockTimeNotGameTime()
	{
		Scene.Place<Timer>("Timer", 0, 0);
		Engine.RunFrame(0.01f);
		Engine.RunFrame(0.01f);
		Thread.Sleep(200);
		Engine.RunFrame(0.01f);
		// Each frame steps game time by only 0.01, so a delta of at least 0.15 comes from the 200
		// ms sleep.
		Assert.InRange(Timer.deltaTime, 0.15f, 1);
		Assert.InRange(Timer.ElapsedSeconds(), 0.15f, 2);
		Timer.Reset();
		Engine.RunFrame(0.01f);
		// Reset restarts the measure, so the next delta is short again.
		Assert.InRange(Timer.deltaTime, 0, 0.15f);
	}
}
