// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIStyleState, GUISkin): records what OnGUI draws; a button returns true once after the host presses its label.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
	}

	public sealed class GUISkin : Object { }

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		static readonly List<string> s_Pending = new List<string>();
		static readonly List<string> s_Pressed = new List<string>();
		internal static List<string> Drawn = new List<string>();

		internal static void Press(string label) { s_Pending.Add(label); }
		internal static void BeginFrame()
		{
			s_Pressed.Clear();
			s_Pressed.AddRange(s_Pending);
			s_Pending.Clear();
			Drawn = new List<string>();
		}
		internal static void EndFrame() { s_Pressed.Clear(); }
		internal static bool DoButton(string text)
		{
			Drawn.Add(text);
			return s_Pressed.Remove(text);
		}
		internal static void DoLabel(string text) { if (!string.IsNullOrEmpty(text)) Drawn.Add(text); }

		/// <summary>
		/// The position is ignored and nothing is drawn. The call returns true only for a label the
		/// host pressed before this frame, once per press; Unity returns true when the user clicks
		/// the button.
		/// </summary>
		public static bool Button(Rect position, string text) { return DoButton(text); }
		public static void Label(Rect position, string text, GUIStyle style) { DoLabel(text); }
		public static void Box(Rect position, string text) { DoLabel(text); }
		public static string TextArea(Rect position, string text) { DoLabel(text); return text; }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.DoLabel(text); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
