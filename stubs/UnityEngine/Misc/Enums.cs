// Stand-in for UnityEngine's plain enums (KeyCode, TouchPhase, ScreenOrientation, RuntimePlatform, ...).
namespace UnityEngine
{
	public enum KeyCode
	{
		/// <summary>
		/// Unity defines far more keys. These few keep Unity's numbers.
		/// </summary>
		None = 0, Escape = 27, Q = 113, R = 114,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
	}
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum LightType { Spot, Directional, Point, Area }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, BasedOnRenderers = 1 }
}
