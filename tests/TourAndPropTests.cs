/*
 * Tests that drive the engine frame by frame through the inherited World helpers, checking the
 * lobby camera tour, swinging doors, a laptop prop and a rising prop. Each test builds a scene or
 * places objects, advances simulated time with Run or presses keys with Hold, then asserts on
 * active flags, angles, positions or material names. Run calls add up, so each assertion is tied
 * to the total elapsed time before it.
 */
using UnityEngine;
using Xunit;

public class TourAndPropTests : World
{
	[Fact]
	public void TourPlaysItsClipsInOrderThenHandsOverToThePlayer()
	{
		Scene scene = Scene.Build();
		CameraControl tour = scene.tour;
		// Elapsed time at each check runs 0.5, 1.5, 3, 6, 10.5, 95.5 and 101.5 seconds.
		Run(0.5f);
		Assert.True(tour.redZoneText.activeSelf);
		Assert.False(tour.familyRoomText.activeSelf);
		Run(1);
		Assert.False(tour.characters[0].activeSelf);
		Run(1.5f);
		Assert.True(tour.familyRoomText.activeSelf);
		Assert.False(tour.BOHText.activeSelf);
		Run(3);
		Assert.True(tour.BOHText.activeSelf);
		Assert.True(tour.mirage.activeSelf);
		Assert.Equal(95, tour.bohDoor.transform.eulerAngles.y, 1);
		Assert.False(scene.player.enabled);
		// By 10.5 seconds the tour has handed over: the camera is parented to the rig and the
		// player is enabled.
		Run(4.5f);
		Assert.True(tour.GRText.activeSelf);
		Assert.True(tour.characters[0].activeSelf);
		Assert.True(scene.rig.gameObject.activeSelf);
		Assert.Same(scene.rig.transform, tour.transform.parent);
		Assert.True(tour.sun == null);
		Assert.True(tour.spotlight2 == null);
		Assert.True(scene.player.enabled);
		// The theme is still off at 95.5 seconds but on by 101.5.
		Run(85);
		Assert.False(tour.ongoingTheme.activeSelf);
		Run(6);
		Assert.True(tour.ongoingTheme.activeSelf);
	}

	[Fact]
	public void SkippingJumpsToTheLastClipAndTheHandoverStillFollows()
	{
		Scene scene = Scene.Build();
		CameraControl tour = scene.tour;
		Run(1.5f);
		// Stacks text is switched on by hand before the skip, which shows that it stays on through
		// the handover and turns off later.
		tour.stacksText.SetActive(true);
		// A 0.05 second hold is a single 20 fps frame with S down.
		Hold(KeyCode.S, 0.05f);
		Assert.False(tour.redZoneText.activeSelf);
		Assert.True(tour.instructions.activeSelf);
		Assert.True(tour.characters[0].activeSelf);
		Assert.True(tour.spotlight == null);
		Assert.False(scene.player.enabled);
		Run(2.5f);
		Assert.True(scene.player.enabled);
		Assert.True(tour.stacksText.activeSelf);
		Run(3);
		Assert.False(tour.stacksText.activeSelf);
	}

	[Fact]
	public void DoorSwingsAwayFromThePlayerAndShutsAfterFourSeconds()
	{
		Scene.Place<Persistent>("Persistent", 0, 0);
		SwingingDoor door = Scene.Door("Door", 0, 0, false, null);
		IndoorController player = Scene.Player(0, -0.8f, true);
		Hold(KeyCode.Space, 0.05f);
		Run(1.5f);
		Assert.Equal(95, door.transform.eulerAngles.y, 1);
		Run(4);
		// Signed maps a raw 360 back to 0, so the shut door compares equal however the angle
		// wraps.
		Assert.Equal(0, Signed(door.transform.eulerAngles.y), 1);
		// Moving the player to the far side makes the door swing the other way, a raw 265 that
		// Signed turns into -95.
		player.transform.position = new Vector3(0, 0, 0.8f);
		Hold(KeyCode.Space, 0.05f);
		Run(1.5f);
		Assert.Equal(-95, Signed(door.transform.eulerAngles.y), 1);
	}

	[Fact]
	public void NpcWalkingIntoTheDoorOpensIt()
	{
		Scene.Place<Persistent>("Persistent", 0, 0);
		SwingingDoor door = Scene.Door("Door", 0, 0, false, null);
		NPCController npc = Scene.Npc("Valet", 0, -3, null, "manager");
		Run(0.1f);
		npc.transform.position = new Vector3(0, 0, -0.5f);
		Run(1.5f);
		Assert.Equal(95, door.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void LockedDoorStaysShutUntilAKeyUnlocksIt()
	{
		Scene.Place<Persistent>("Persistent", 0, 0);
		SwingingDoor door = Scene.Door("Door", 0, 0, true, null);
		Scene.Player(0, -0.8f, true);
		Hold(KeyCode.Space, 0.05f);
		Run(1.5f);
		Assert.Equal(0, Signed(door.transform.eulerAngles.y), 1);
		// The key lookup joins the level name "Test", which World sets, with the door's read-only
		// ID.
		Assert.Equal(2, Persistent.data.doorKeys.getValue("Test" + door.GetComponent<AssignUniqueID>().readOnlyID));
		door.gameObject.SendMessage("ProcessKeys", "unlock door 1", SendMessageOptions.DontRequireReceiver);
		Hold(KeyCode.Space, 0.05f);
		Run(1.5f);
		Assert.Equal(95, door.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void LaptopLidOpensAfterHalfAMinuteAndThenTheScreenLights()
	{
		Scene.Build();
		Transform laptop = System.Array.Find(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "Laptop").transform;
		Transform lid = laptop.Find("Lid");
		Renderer screen = lid.Find("Screen").renderer;
		Run(0.1f);
		Assert.Equal(90, lid.localRotation.eulerAngles.x, 1);
		Assert.Equal("Screen Off", screen.material.name);
		// The lid is still at 90 after 32.1 seconds and flat by 41.1.
		Run(32);
		Assert.Equal(90, lid.localRotation.eulerAngles.x, 1);
		Run(9);
		Assert.Equal(0, Signed(lid.localRotation.eulerAngles.x), 1);
		Assert.Equal("Screen On", screen.material.name);
	}

	[Fact]
	public void RisingPropStartsDisplacedAndEndsWhereItWasPlaced()
	{
		OffsetAndTween sign = Scene.Place<OffsetAndTween>("Sign", 2, 3, rise => {
			rise.positionOffset = new Vector3(0, -2, 0);
			rise.delay = 1;
		});
		// With a one second delay the sign still sits at its offset height after 0.5 seconds.
		Run(0.5f);
		Assert.Equal(-2, sign.transform.position.y, 2);
		Run(4.5f);
		Assert.InRange(sign.transform.position.y, -1.9f, -0.1f);
		// After 8.5 seconds in total the offset is gone and the sign is back at its placed
		// position (2, 0, 3).
		Run(3.5f);
		Assert.Equal(new Vector3(2, 0, 3), sign.transform.position);
	}
}
