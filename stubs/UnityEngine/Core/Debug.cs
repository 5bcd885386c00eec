// Stand-in for UnityEngine's Debug: logs go to standard output; drawing and breaks do nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// This is always true here, whereas Unity reports true only in the editor and in
		/// development builds.
		/// </summary>
		public static bool isDebugBuild = true;
		public static bool developerConsoleVisible;
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// The context object is dropped, whereas Unity uses it to highlight that object from the
		/// editor console.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		public static void Break() { }
		public static void DebugBreak() { }
		public static void ClearDeveloperConsole() { }
	}
}
