// Stand-in for UnityEngine's LayerMask: layer names over the project's layer table.
namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Names come from this fixed table, while Unity reads the project's layer settings.
		/// </summary>
		static readonly string[] s_names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Map", "Obstacle", "Hill Obstacle", "Effect", "Character", "Model", "Sky", "Loading",
			"UILayer1", "UILayer2", "SPLine", "SPLayer", "SPFrameLayer", "SPBGLayer", "", "",
			"", "", "", "", "", "", "", "" };
		int m_Mask;
		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.m_Mask = i; return m; }
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			return System.Array.IndexOf(s_names, name);
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_names[layer] : ""; }
		public static int GetMask(params string[] names)
		{
			int mask = 0;
			foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}
}
