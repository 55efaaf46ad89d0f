// Stand-in for the Unity engine's services (namespace UnityEngine): time, input from the host,
// screen, log, scene name, resources and gizmos. There is no editor, so gizmos draw nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { A, D, S, W, Space, UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0, Mouse1, Mouse2 }

	/// <summary>The device: the host holds or releases keys and sets the mouse position.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

		public static void SetKey(KeyCode key, bool isHeld)
		{
			if(isHeld) held.Add(key);
			else held.Remove(key);
		}

		internal static void Release() { held.Clear(); heldBefore.Clear(); pressed.Clear(); }

		internal static void NextFrame()
		{
			pressed = new HashSet<KeyCode>(held);
			pressed.ExceptWith(heldBefore);
			heldBefore = new HashSet<KeyCode>(held);
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		// True in the first frame the key is held.
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		// Raw -1..1: "Horizontal" is Right/D minus Left/A, "Vertical" Up/W minus Down/S.
		public static float GetAxis(string axisName)
		{
			if(axisName == "Horizontal") return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
			return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
		}
		static float Axis(KeyCode key, KeyCode other) { return GetKey(key) || GetKey(other) ? 1 : 0; }
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		// The scene's name, set by the host.
		public static string loadedLevelName = "";
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// Reads Resources/<path>.txt beside the program; null when it is missing.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if(!File.Exists(file)) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
