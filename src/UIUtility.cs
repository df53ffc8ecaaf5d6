using System.Collections.Generic;
using UnityEngine;

public static class UIUtility
{
	/// <summary>
	/// Positions for count items laid out row by row in the given number of rows, spacing apart,
	/// starting at origin (top left), or centred on origin.
	/// </summary>
	public static List<Vector3> GetPositionsForGridLayout(Vector2 spacing, int rows, int count, Vector3 origin, bool centered)
	{
		List<Vector3> positions = new List<Vector3>();
		int columns = Mathf.CeilToInt((float)count / Mathf.Max(rows, 1));
		int usedRows = Mathf.CeilToInt((float)count / Mathf.Max(columns, 1));
		Vector3 start = origin;
		if (centered)
			start += new Vector3(-(columns - 1) * spacing.x * 0.5f, (usedRows - 1) * spacing.y * 0.5f, 0f);
		for (int i = 0; i < count; i++)
			positions.Add(start + new Vector3((i % columns) * spacing.x, -(i / columns) * spacing.y, 0f));
		return positions;
	}

	static float ScreenAspect(float heightAdjust)
	{
		return Screen.width / (Screen.height - heightAdjust);
	}

	/// <summary>Keeps the width and gives the height the aspect of the screen less heightAdjust pixels.</summary>
	public static Vector2 AdjustHeightForScreenAspect(Vector2 referenceSize, float heightAdjust)
	{
		return new Vector2(referenceSize.x, referenceSize.x / ScreenAspect(heightAdjust));
	}

	/// <summary>Keeps the height and gives the width the aspect of the screen less heightAdjust pixels.</summary>
	public static Vector2 AdjustWidthForScreenAspect(Vector2 referenceSize, float heightAdjust)
	{
		return new Vector2(referenceSize.y * ScreenAspect(heightAdjust), referenceSize.y);
	}

	/// <summary>The largest size with the screen's aspect that fits in referenceSize.</summary>
	public static Vector2 AdjustSizeForScreenAspect(Vector2 referenceSize, float heightAdjust)
	{
		if (ScreenAspect(heightAdjust) > referenceSize.x / referenceSize.y)
			return AdjustHeightForScreenAspect(referenceSize, heightAdjust);
		return AdjustWidthForScreenAspect(referenceSize, heightAdjust);
	}

	public static void SetGameObjectLayerRecursively(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform child in t)
			SetGameObjectLayerRecursively(child, layer);
	}
}
