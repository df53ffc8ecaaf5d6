// Stand-in for the Unity engine (UnityEngine.LayerMask): a bit mask of layers, and the project's layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers and the game's own "Ball" layer.
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null, "Ball" };

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { LayerMask m = new LayerMask(); m.m_Mask = mask; return m; }

		public static int NameToLayer(string layerName) { return layerName == null ? -1 : System.Array.IndexOf(s_Names, layerName); }
	}
}
