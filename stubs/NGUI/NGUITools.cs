// Stand-in for NGUI 2.x (NGUITools, NGUIMath): the two helpers the game calls.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Sets the layer of the object and of everything under it.</summary>
	public static void SetLayer (GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}
}

public static class NGUIMath
{
	/// <summary>Texture coordinates (origin bottom-left, 0..1) to a pixel rectangle (origin top-left).</summary>
	public static Rect ConvertToPixels (Rect rect, int width, int height, bool round)
	{
		float xMin = rect.xMin * width;
		float xMax = rect.xMax * width;
		float yMin = (1f - rect.yMax) * height;
		float yMax = (1f - rect.yMin) * height;

		if (round)
		{
			xMin = Mathf.Round(xMin);
			xMax = Mathf.Round(xMax);
			yMin = Mathf.Round(yMin);
			yMax = Mathf.Round(yMax);
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}
}
