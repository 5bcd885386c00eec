// Stand-in for UnityEngine's Random: seeded, so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_rng = new System.Random(0);
		internal static void Reset() { s_rng = new System.Random(0); }	// each engine start draws the same sequence
		public static float value { get { return (float)s_rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (max - min) * (float)s_rng.NextDouble(); }
		public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = value * Mathf.PI * 2f, r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
		}
	}
}
