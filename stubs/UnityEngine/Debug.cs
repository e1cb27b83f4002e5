// Stand-in for the Unity engine (UnityEngine): Debug (the log goes to standard output; lines are not drawn).
namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string prefix, object message)
		{
			System.Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
