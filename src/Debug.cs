/*
 * Replaces UnityEngine.Debug for code in the global namespace, because a type declared there takes
 * precedence over one brought in by using UnityEngine. Every logging, break and drawing call is
 * forwarded only when AppMainScript.enableConsoleLog is true, while the two properties always pass
 * straight through. Turning that flag off therefore silences warnings, errors and exceptions as
 * well as plain logs.
 */
using System;
using UnityEngine;

/// <summary>
/// デバッグログ出力クラス
/// AppMainScript.enableConsoleLogを切り替えるだけでログを出力するかしないか選択可能
/// </summary>
public static class Debug
{
	/// <summary>
	/// Arguments are still evaluated when logging is off, so string concatenation at a call site
	/// still costs time.
	/// </summary>
	public static void Log(object message) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.Log (message);
		}
	}
	public static void Log(object message, UnityEngine.Object context) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.Log (message, context);
		}
	}
	public static void LogWarning(object message) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.LogWarning (message);
		}
	}
	public static void LogWarning(object message, UnityEngine.Object context) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.LogWarning (message, context);
		}
	}
	public static void LogError(object message) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.LogError (message);
		}
	}
	public static void LogError(object message, UnityEngine.Object context) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.LogError (message, context);
		}
	}
	public static void LogException(Exception exception) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.LogException (exception);
		}
	}
	public static void LogException(Exception exception, UnityEngine.Object context) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.LogException (exception, context);
		}
	}
	
	/// <summary>
	/// Not gated by the flag; reads and writes go directly to Unity.
	/// </summary>
	public static bool developerConsoleVisible {
		get {
			return UnityEngine.Debug.developerConsoleVisible;
		}
		set {
			UnityEngine.Debug.developerConsoleVisible = value;
		}
	}
	/// <summary>
	/// Reports Unity's build setting, regardless of enableConsoleLog.
	/// </summary>
	public static bool isDebugBuild {
		get {
			return UnityEngine.Debug.isDebugBuild;
		}
	}	
	/// <summary>
	/// Pauses the editor only when the flag is on.
	/// </summary>
	public static void Break() {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.Break();
		}
	}
	public static void ClearDeveloperConsole() {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.ClearDeveloperConsole();
		}
	}
	public static void DebugBreak() {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.DebugBreak();
		}
	}
	/// <summary>
	/// The DefaultValue attributes only record defaults as metadata. C# callers must still pass
	/// every argument, which is why the shorter overloads exist.
	/// </summary>
	public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, [UnityEngine.Internal.DefaultValueAttribute("Color.white")] UnityEngine.Color color, [UnityEngine.Internal.DefaultValueAttribute("0.0f")] float duration, [UnityEngine.Internal.DefaultValueAttribute("true")] bool depthTest) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.DrawLine (start, end, color, duration, depthTest);
		}
	}
	public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float duration) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.DrawLine (start, end, color, duration);
		}
	}
	public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.DrawLine (start, end);
		}
	}
	public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.DrawLine (start, end, color);
		}
	}
	public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.DrawRay (start, dir, color);
		}
	}
	public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color, float duration) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.DrawRay (start, dir, color, duration);
		}
	}
	public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.DrawRay(start, dir);
		}
	}
	public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, [UnityEngine.Internal.DefaultValueAttribute("Color.white")] UnityEngine.Color color, [UnityEngine.Internal.DefaultValueAttribute("0.0f")] float duration, [UnityEngine.Internal.DefaultValueAttribute("true")] bool depthTest) {
		if(AppMainScript.enableConsoleLog) {
			UnityEngine.Debug.DrawRay (start, dir, color, duration, depthTest);
		}
	}
}
