/*
 * Fills the widget's unit area with repeated copies of the atlas sprite, one quad per tile,
 * cropping the last row and column at the edge.
 */
using UnityEngine;

/// <summary>
/// Tiled sprite is a 2D image repeated across the widget's area as many times as it fits.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite (Tiled)")]
public class UITiledSprite : UISlicedSprite
{
	public override Vector4 border { get { return Vector4.zero; } }

	public override void MakePixelPerfect ()
	{
		// Rounds position and scale to whole numbers without resizing to the sprite.
		Vector3 v = cachedTransform.localPosition;
		v.x = Mathf.RoundToInt(v.x);
		v.y = Mathf.RoundToInt(v.y);
		v.z = Mathf.RoundToInt(v.z);
		cachedTransform.localPosition = v;
		
		Vector3 scale = cachedTransform.localScale;
		scale.x = Mathf.RoundToInt(scale.x);
		scale.y = Mathf.RoundToInt(scale.y);
		scale.z = 1f;
		cachedTransform.localScale = scale;
	}

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		Texture tex = material.mainTexture;
		if (tex == null) return;

		Rect rect = mInner;

		if (atlas.coordinates == UIAtlas.Coordinates.TexCoords)
			rect = NGUIMath.ConvertToPixels(rect, tex.width, tex.height, true);

		// Scale factor applied afterwards speeds up calculation
		Vector2 scale = cachedTransform.localScale;
		float sf = atlas.pixelSize;
		// Tile size as a fraction of the unit area, e.g. a 32-pixel-wide rect, pixelSize 1 and
		// scale 128 give 0.25, so four tiles per row.
		float tileWidth = Mathf.Abs(rect.width / scale.x) * sf;
		float tileHeight = Mathf.Abs(rect.height / scale.y) * sf;

		// A zero size would never advance the loops below, and tiny sizes would emit huge numbers
		// of quads.
		if (tileWidth < 0.01f || tileHeight < 0.01f)
		{
			tileWidth = 0.01f;
			tileHeight = 0.01f;
		}

		// Texture coordinates
		Vector2 uvTopLeft = new Vector2(rect.xMin / tex.width, rect.yMin / tex.height);
		Vector2 uvBottomRight = new Vector2(rect.xMax / tex.width, rect.yMax / tex.height);
		
		Vector2 uv = uvBottomRight;

		for (float y = 0f; y < 1f; )
		{
			float y2 = y + tileHeight;

			if (y2 > 1f)
			{
				// Crops the last row, e.g. tileHeight 0.4 at y 0.8 fits half a tile, so uv.y lands
				// halfway between top and bottom.
				uv.y = uvTopLeft.y + (uvBottomRight.y - uvTopLeft.y) * (1f - y) / (y2 - y);
				y2 = 1f;
			}

			// Reset X
			uv.x = uvBottomRight.x;

			for (float x = 0f; x < 1f; )
			{
				float x2 = x + tileWidth;

				if (x2 > 1f)
				{
					uv.x = uvTopLeft.x + (uvBottomRight.x - uvTopLeft.x) * (1f - x) / (x2 - x);
					x2 = 1f;
				}

				verts.Add(new Vector3(x2, -y));
				verts.Add(new Vector3(x2, -y2));
				verts.Add(new Vector3(x, -y2));
				verts.Add(new Vector3(x, -y));

				// Only uv.x and uv.y carry the cropping, so only the right and bottom edges of a
				// partial tile shrink.
				uvs.Add(new Vector2(uv.x, 1f - uvTopLeft.y));
				uvs.Add(new Vector2(uv.x, 1f - uv.y));
				uvs.Add(new Vector2(uvTopLeft.x, 1f - uv.y));
				uvs.Add(new Vector2(uvTopLeft.x, 1f - uvTopLeft.y));

				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				x += tileWidth;
			}
			y += tileHeight;
		}
	}
}
