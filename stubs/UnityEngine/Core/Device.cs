// Stand-in for UnityEngine's Input, Screen, SystemInfo, Caching, AssetBundle and Profiler: device state the host feeds or fixed answers.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class Input
	{
		internal static HashSet<int> s_buttons = new HashSet<int>(), s_down = new HashSet<int>(), s_up = new HashSet<int>();
		internal static HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled = true;
		internal static List<Touch> s_touches = new List<Touch>();
		public static void SetTouches(params Touch[] t) { s_touches = new List<Touch>(t); }
		public static int touchCount { get { return s_touches.Count; } }
		public static Touch[] touches { get { return s_touches.ToArray(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static bool GetMouseButton(int button) { return s_buttons.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return s_down.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return s_up.Contains(button); }
		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }
		/// <summary>
		/// Always 0 in this stub, whatever axis is named; Unity returns the axis's current value
		/// from the input settings. GetButton below is likewise always false.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
		public static bool GetButton(string buttonName) { return false; }

		// The host presses and releases; "down"/"up" last one frame.
		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed && s_buttons.Add(button)) s_down.Add(button);
			if (!pressed && s_buttons.Remove(button)) s_up.Add(button);
		}
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && s_keys.Add(key)) s_keysDown.Add(key);
			if (!pressed && s_keys.Remove(key)) s_keysUp.Add(key);
		}
		internal static void EndFrame() { s_down.Clear(); s_up.Clear(); s_keysDown.Clear(); s_keysUp.Clear(); }
		internal static void Reset() { EndFrame(); s_buttons.Clear(); s_keys.Clear(); s_touches.Clear(); mousePosition = Vector3.zero; multiTouchEnabled = true; }
	}

	public static class Screen
	{
		public static int width = 1136, height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout = -2;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string deviceModel { get { return "Stand-in"; } }
		public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
		public static string graphicsDeviceVersion { get { return "None"; } }
		public static string operatingSystem { get { return System.Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static long maximumAvailableDiskSpace = 4L << 30;
		public static bool CleanCache() { return true; }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset;
	}

	public static class Profiler
	{
		/// <summary>
		/// All four profiler queries here return the same figure, the managed heap total from the
		/// garbage collector; Unity reports a separate value for each.
		/// </summary>
		public static uint GetMonoUsedSize() { return (uint)System.GC.GetTotalMemory(false); }
		public static uint GetMonoHeapSize() { return (uint)System.GC.GetTotalMemory(false); }
		public static uint GetTotalAllocatedMemory() { return (uint)System.GC.GetTotalMemory(false); }
		public static uint GetTotalReservedMemory() { return (uint)System.GC.GetTotalMemory(false); }
	}
}
