// Stand-in for NGUI 2.x (UIAtlas): a material plus named sprite rectangles, looked up by name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public enum Coordinates
	{
		Pixels,
		TexCoords,
	}

	[Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	public Material spriteMaterial;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] Coordinates mCoordinates = Coordinates.Pixels;
	[SerializeField] float mPixelSize = 1f;

	public Coordinates coordinates { get { return mCoordinates; } set { mCoordinates = value; } }

	public float pixelSize { get { return mPixelSize; } set { mPixelSize = value; } }

	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

	public Sprite GetSprite (string name)
	{
		foreach (Sprite s in sprites)
			if (s.name == name) return s;
		return null;
	}
}
