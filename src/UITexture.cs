/*
 * Draws the widget's main texture as one quad covering the whole image, and can size the widget to
 * that texture's pixel dimensions.
 */
using UnityEngine;

/// <summary>
/// Tired of lame GUITexture and GUIText components? Use this script instead!
/// It's pretty self-explanatory :)
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Texture")]
public class UITexture : UIWidget
{
	public override bool keepMaterial { get { return true; } }

	public override void MakePixelPerfect ()
	{
		Texture tex = mainTexture;

		if (tex != null)
		{
			// A 256x128 texture gives scale (256, 128, 1); with no texture only the base step
			// runs.
			Vector3 scale = cachedTransform.localScale;
			scale.x = tex.width;
			scale.y = tex.height;
			scale.z = 1f;
			cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		// Corners run from top right clockwise over x 0 to 1, y 0 to -1; the UVs follow the same
		// corner order.
		verts.Add(new Vector3(1f, 0f, 0f));
		verts.Add(new Vector3(1f, -1f, 0f));
		verts.Add(new Vector3(0f, -1f, 0f));
		verts.Add(new Vector3(0f, 0f, 0f));

		uvs.Add(Vector2.one);
		uvs.Add(new Vector2(1f, 0f));
		uvs.Add(Vector2.zero);
		uvs.Add(new Vector2(0f, 1f));

		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
	}
}
