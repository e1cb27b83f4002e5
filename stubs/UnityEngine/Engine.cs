// Stand-in for the Unity engine (UnityEngine): Time, Input (keys pressed by the host through FrameLoop) and Application.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
		internal static readonly HashSet<string> down = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
		internal static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3];

		/// <summary>
		/// Any name not in the held set gives false here, whereas Unity throws an ArgumentException
		/// for a key name it does not know.
		/// </summary>
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }

		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }

		internal static void EndFrame()
		{
			down.Clear();
			System.Array.Clear(mouseDown);
		}

		internal static void Reset()
		{
			EndFrame();
			held.Clear();
			System.Array.Clear(mouseHeld);
		}
	}

	public static class Application
	{
		public static void Quit() { FrameLoop.quit = true; }
	}
}
