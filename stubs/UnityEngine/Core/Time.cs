// Stand-in for UnityEngine's Time: game time follows the frame count, 1/30 s a frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameLength = 1f / 30f;
		public static float timeScale = 1f;
		internal static int frameCount { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get { return FrameLength; } }
		static double s_time;
		public static float time { get { return (float)s_time; } }
		public static float realtimeSinceStartup { get { return frameCount * FrameLength; } }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = FrameLength * timeScale;
			s_time += (double)FrameLength * timeScale;
		}
		internal static void Reset()
		{
			timeScale = 1f;
			frameCount = 0;
			deltaTime = 0f;
			s_time = 0;
		}
	}
}
