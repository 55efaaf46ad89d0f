// The start: does the host's part. It builds in code the objects that the game's lobby scene holds,
// sets their Inspector fields, then runs frames in real time, 30 a second, with input read from
// standard input, a step a line: the seconds it lasts, the keys held through it (KeyCode names;
// Mouse0 is the left button) and optionally x,y, the mouse position. Lines starting with # are
// notes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>The lobby scene, made in code.</summary>
public class Scene
{
	public IndoorController player;
	public IndoorCamera rig;
	public CameraControl tour;
	public NPCController manager;
	public SwingingDoor managersDoor;
	public Waypoint breakRoom;

	// The tour's clips (blank placeholders): a name, a length, and events as "time function".
	static readonly string[][] tourClips = {
		new[] { "Red Zone", "2", "0 EnableRedZoneText", "1 MoveSun" },
		new[] { "Family Room", "2", "0 EnableFamilyRoomText", "1 OpenBOHDoor" },
		new[] { "Back Of House", "2", "0 EnableBOHText", "1 OpenBOHDoorTwo", "1.5 EnableMirage" },
		new[] { "Guest Relations", "2", "0 EnableGRText", "1 MoveSunTwo", "1.5 EnableSpotlightTwo" },
		new[] { "Lobby", "2", "0.5 DestroySpotlightOne", "2 EnableGameInstructions" },
	};

	public static Scene Build()
	{
		Scene scene = new Scene();
		Gui();
		Place<Persistent>("Persistent", 0, 0, keeper => keeper.gameObject.AddComponent<Timer>());
		scene.player = Player(0, 0, false);
		scene.rig = Make("Realtime Camera", 0, 0).AddComponent<IndoorCamera>();

		Waypoint frontDesk = Waypoint("Front Desk", 1, 0, 30), office = Waypoint("Back Office", -4, 6, 5);
		scene.breakRoom = Waypoint("Break Room", 6, 4, 5);
		Link(frontDesk, scene.breakRoom);
		Link(scene.breakRoom, office);
		scene.manager = Npc("Manager", 1, 0, frontDesk.transform, "manager");
		scene.managersDoor = Door("Manager's Door", -0.3f, 2, true, "managers_door");

		scene.tour = Place<CameraControl>("Tour Camera", 0, -10, tour => {
			GameObject o = tour.gameObject;
			o.tag = "MainCamera";
			o.transform.position = new Vector3(0, 10, -10);
			o.transform.rotation = Quaternion.Euler(45, 0, 0);
			o.AddComponent<Camera>();
			o.AddComponent<AudioSource>();
			Animation animation = o.AddComponent<Animation>();
			foreach(string[] clip in tourClips)
			{
				AnimationClip blank = new AnimationClip { name = clip[0], length = Number(clip[1]) };
				for(int i = 2; i < clip.Length; i++)
				{
					string[] timeAndFunction = clip[i].Split(' ');
					blank.AddEvent(new AnimationEvent { time = Number(timeAndFunction[0]), functionName = timeAndFunction[1] });
				}
				animation.AddClip(blank, clip[0]);
			}
			tour.redZoneText = Make("Red Zone Label", 0, 0);
			tour.familyRoomText = Make("Family Room Label", 0, 0);
			tour.BOHText = Make("Back Of House Label", 0, 0);
			tour.GRText = Make("Guest Relations Label", 0, 0);
			tour.breakRoomText = Make("Break Room Label", 0, 0);
			tour.ICSText = Make("ICS Label", 0, 0);
			tour.stacksText = Make("Stacks Label", 0, 0);
			tour.businessText = Make("Business Label", 0, 0);
			tour.starringText = Make("Starring", 0, 0);
			tour.writtenByText = Make("Written By", 0, 0);
			tour.instructions = Make("Instructions", 0, 0);
			tour.bohDoor = Door("Back Of House Door", 10, 10, false, null);
			tour.bohDoor2 = Door("Back Of House Door 2", 12, 10, false, null);
			tour.sun = Shown("Sun", 0, 30).transform;
			tour.mirage = Make("Mirage", 8, 8);
			tour.spotlight = Shown("Spotlight", 5, 5);
			tour.spotlight2 = Make("Spotlight 2", 6, 6);
			tour.realtimeCameraController = scene.rig;
			tour.additionalLights = new[] { Shown("Tour Light", 0, 5) };
			tour.ongoingTheme = Make("Theme", 0, 0);
			tour.themeTingle = new AudioClip { name = "theme sting" };
			tour.characters = new[] { scene.manager.gameObject };
		});

		Place<LaptopControl>("Laptop", 3, -1, laptop => {
			laptop.screenOff = new Material { name = "Screen Off" };
			Transform lid = Make("Lid", 3, -1, laptop.transform).transform;
			Make("Screen", 3, -1, lid).AddComponent<Renderer>().material = new Material { name = "Screen On" };
		});
		Place<OffsetAndTween>("Welcome Sign", 2, 3, sign => {
			sign.positionOffset = new Vector3(0, -2, 0);
			sign.delay = 3;
			sign.randomExtraTimeRange = 2;
		});
		Place<PlayAutomatically>("World Map", -3, 3, map => {
			map.gameObject.AddComponent<Renderer>().material = new Material { mainTexture = new MovieTexture() };
			map.loop = true;
		});
		Place<RotateSlow>("Globe", -2, 2);
		Place<WaitAndDestroy>("Confetti", 1, 2, confetti => {
			confetti.gameObject.AddComponent<Renderer>();
			confetti.durationToVisible = 2;
		});
		return scene;
	}

	// A new object; one without a parent starts inactive, so that its scripts wake once their
	// fields are set.
	public static GameObject Make(string name, float x, float z, Transform parent = null)
	{
		GameObject o = new GameObject(name);
		if(parent == null) o.SetActive(false);
		o.transform.parent = parent;
		o.transform.position = new Vector3(x, 0, z);
		return o;
	}

	static GameObject Shown(string name, float x, float z)
	{
		GameObject o = Make(name, x, z);
		o.SetActive(true);
		return o;
	}

	// Makes an object with a script, lets setup fill in the fields, then activates it.
	public static T Place<T>(string name, float x, float z, Action<T> setup = null) where T : Component
	{
		GameObject o = Make(name, x, z);
		T script = o.AddComponent<T>();
		if(setup != null) setup(script);
		o.SetActive(true);
		return script;
	}

	public static void Gui()
	{
		Place<WorldGUI>("GUI", 0, -50, gui => {
			gui.uiManagerObject = gui.gameObject.AddComponent<UIManager>();
			gui.guiCameraObject = Make("GUI Camera", 0, -50, gui.transform).AddComponent<Camera>();
			gui.dialoguePanelObject = Make("Dialogue Panel", 0, -40, gui.transform).AddComponent<UIBistateInteractivePanel>();
			gui.npcTextObject = Make("NPC Text", 0, -40, gui.dialoguePanelObject.transform).AddComponent<SpriteText>();
			gui.parchmentObject = Make("Parchment", 0, -40, gui.dialoguePanelObject.transform).AddComponent<UIButton>();
		});
	}

	public static IndoorController Player(float x, float z, bool enabled)
	{
		return Place<IndoorController>("Player", x, z, pc => {
			pc.gameObject.tag = "Player";
			pc.animator = pc.gameObject.AddComponent<Animator>();
			pc.controller = pc.gameObject.AddComponent<CharacterController>();
			pc.gameObject.AddComponent<NavMeshAgent>();
			pc.enabled = enabled;
		});
	}

	public static Waypoint Waypoint(string name, float x, float z, float waitTime)
	{
		return Place<Waypoint>(name, x, z, waypoint => {
			waypoint.gameObject.tag = "Waypoint";
			waypoint.waitTime = waitTime;
			waypoint.linkedWaypoints = new List<Waypoint>();
		});
	}

	public static void Link(Waypoint a, Waypoint b)
	{
		a.linkedWaypoints.Add(b);
		b.linkedWaypoints.Add(a);
	}

	// ConfigureNPC sets the NPC up; the controller's agent and animator are filled in as a scene
	// saved after ConfigureNPC ran in the editor holds them.
	public static NPCController Npc(string name, float x, float z, Transform destination, string dialogueFile)
	{
		return Place<ConfigureNPC>(name, x, z, setup => {
			setup.defaultAnimController = new RuntimeAnimatorController();
			NPCController npc = setup.GetComponent<NPCController>();
			npc.navAgent = setup.GetComponent<NavMeshAgent>();
			npc.animator = setup.GetComponent<Animator>();
			npc.destination = destination;
			setup.GetComponent<Dialogue>().fileName = dialogueFile;
			setup.GetComponent<Dialogue>().parent = setup.gameObject;
		}).GetComponent<NPCController>();
	}

	public static SwingingDoor Door(string name, float x, float z, bool locked, string dialogueFile)
	{
		return Place<SwingingDoor>(name, x, z, door => {
			door.locked = locked;
			if(dialogueFile != null) door.gameObject.AddComponent<Dialogue>().fileName = dialogueFile;
		});
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	static void Main()
	{
		Application.loadedLevelName = "Lobby";
		Build();
		Stopwatch clock = Stopwatch.StartNew();
		double nextFrame = 0;
		string line;
		while((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("-- " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s, " + (Persistent.pc.enabled ? "player at " + Persistent.pc.transform.position : "tour") + ": " + line);
			foreach(KeyCode key in Enum.GetValues<KeyCode>()) Input.SetKey(key, false);
			for(int i = 1; i < words.Length; i++)
			{
				string[] xy = words[i].Split(',');
				if(xy.Length == 2) Input.mousePosition = new Vector3(Number(xy[0]), Number(xy[1]), 0);
				else Input.SetKey(Enum.Parse<KeyCode>(words[i]), true);
			}
			for(int frames = (int)Math.Round(Number(words[0]) * 30); frames > 0; frames--)
			{
				Engine.RunFrame(1 / 30f);
				nextFrame += 1000.0 / 30;
				int wait = (int)(nextFrame - clock.Elapsed.TotalMilliseconds);
				if(wait > 0) Thread.Sleep(wait);
			}
		}
	}
}
