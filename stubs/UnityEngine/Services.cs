// Stand-in for the Unity engine: application, screen, time, input, logging and immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor,
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static bool isEditor => platform == RuntimePlatform.WindowsEditor
			|| platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;

		/// <summary>A real folder (default ./data), created when read or set.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = Path.GetFullPath(value); Directory.CreateDirectory(dataPath); }
		}

		/// <summary>Set by Quit; the player stops its loop when it sees it.</summary>
		public static bool quitRequested;

		public static void OpenURL(string url) => Console.WriteLine("[open] " + url);

		public static void Quit()
		{
			Console.WriteLine("[quit]");
			quitRequested = true;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
		public static float dpi { get; set; } = 326;
	}

	public static class SystemInfo
	{
		/// <summary>In megabytes.</summary>
		public static int systemMemorySize { get; set; } = 1024;
	}

	public static class Time
	{
		public static float deltaTime { get; set; } = 1f / 60;
		public static float time { get; set; }

		/// <summary>Starts a frame lasting dt seconds: sets deltaTime and adds it to time.</summary>
		public static void Advance(float dt)
		{
			deltaTime = dt;
			time += dt;
		}
	}

	public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

	/// <summary>
	/// Read by the scripts; driven by the player once per frame with SetMouse / SetMouseButton /
	/// PressKey, then EndFrame after the frame's scripts have run.
	/// </summary>
	public static class Input
	{
		const int Buttons = 3;
		static readonly bool[] held = new bool[Buttons], down = new bool[Buttons], up = new bool[Buttons];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		/// <summary>Pointer in screen pixels, from the bottom-left corner.</summary>
		public static Vector3 mousePosition { get; set; }

		public static bool GetMouseButton(int button) => Valid(button) && held[button];
		public static bool GetMouseButtonDown(int button) => Valid(button) && down[button];
		public static bool GetMouseButtonUp(int button) => Valid(button) && up[button];
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		public static void SetMouse(Vector3 position, bool button0Held)
		{
			mousePosition = position;
			SetMouseButton(0, button0Held);
		}

		/// <summary>Sets whether a button (0 left, 1 right, 2 middle) is held; a change is an edge until EndFrame.</summary>
		public static void SetMouseButton(int button, bool isHeld)
		{
			if (!Valid(button)) return;
			if (isHeld && !held[button]) down[button] = true;
			if (!isHeld && held[button]) up[button] = true;
			held[button] = isHeld;
		}

		/// <summary>The key counts as pressed during the current frame.</summary>
		public static void PressKey(KeyCode key) => keysDown.Add(key);

		/// <summary>Clears this frame's presses and releases; held buttons stay held.</summary>
		public static void EndFrame()
		{
			Array.Clear(down);
			Array.Clear(up);
			keysDown.Clear();
		}

		static bool Valid(int button) => button >= 0 && button < Buttons;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	public class GUISkin : Object { }

	/// <summary>Immediate-mode GUI; rectangles count y from the top of the screen. Drawing shows nothing here.</summary>
	public static class GUI
	{
		public static GUISkin skin { get; set; }
		public static Color color { get; set; } = Color.white;

		public static void DrawTexture(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }

		/// <summary>True while the pointer is in the rect and button 0 is held or was released this frame.</summary>
		public static bool RepeatButton(Rect position, string text)
		{
			Vector3 m = Input.mousePosition;
			Vector2 fromTop = new Vector2(m.x, Screen.height - m.y);
			return position.Contains(fromTop) && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0));
		}
	}
}
