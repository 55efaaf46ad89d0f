using System;
using UnityEngine;
using Xunit;

// The engine is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh world; frames run at 20 a second.</summary>
public abstract class World
{
	protected World()
	{
		Engine.ResetWorld();
		Application.loadedLevelName = "Test";
	}

	protected static void Run(float seconds)
	{
		for(int frames = (int)Math.Round(seconds * 20); frames > 0; frames--) Engine.RunFrame(0.05f);
	}

	protected static void Hold(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		Run(seconds);
		Input.SetKey(key, false);
	}

	// An angle in degrees as -180 to 180.
	protected static float Signed(float degrees)
	{
		return degrees > 180 ? degrees - 360 : degrees;
	}

	protected static Camera MainCamera(Vector3 position, float pitch)
	{
		return Scene.Place<Camera>("Main Camera", 0, 0, camera => {
			camera.gameObject.tag = "MainCamera";
			camera.transform.position = position;
			camera.transform.rotation = Quaternion.Euler(pitch, 0, 0);
		});
	}

	// The lobby scene, with the tour skipped and handed over to the player.
	protected static Scene Lobby()
	{
		Scene scene = Scene.Build();
		Run(1.5f);
		Hold(KeyCode.S, 0.05f);
		Run(2.5f);
		return scene;
	}

	protected static void Talk()
	{
		Hold(KeyCode.Space, 0.05f);
		Run(1.5f);
	}

	// A left click on the player, so that it does not steer anywhere.
	protected static void Click()
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(Persistent.pc.transform.position);
		Hold(KeyCode.Mouse0, 0.05f);
	}
}
