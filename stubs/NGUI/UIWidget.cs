// Stand-in for NGUI 2.x (UIWidget, customised fork): keeps a widget's color, texture, material and fork settings; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] Material mMat;
	[SerializeField] Texture mTex;

	// Members of the game's NGUI fork.
	public Vector4 clippingArea;
	public bool disabledUpdateAtRuntime;
	public Vector2 meshScale = Vector2.one;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public Material material { get { return mMat; } set { mMat = value; } }

	/// <summary>The material's texture, or the widget's own when it has no material.</summary>
	public Texture mainTexture
	{
		get { return mMat != null ? mMat.mainTexture : mTex; }
		set { if (mMat != null) mMat.mainTexture = value; else mTex = value; }
	}

	public Transform cachedTransform { get { return transform; } }

	public virtual bool keepMaterial { get { return false; } }

	public virtual Vector4 border { get { return Vector4.zero; } }

	/// <summary>Rounds the local position and size to whole pixels.</summary>
	public virtual void MakePixelPerfect ()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		cachedTransform.localPosition = pos;

		Vector3 scale = cachedTransform.localScale;
		scale.x = Mathf.Round(scale.x);
		scale.y = Mathf.Round(scale.y);
		cachedTransform.localScale = scale;
	}

	public virtual void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }

	/// <summary>Fork: rebuilds the mesh at once. Nothing is drawn here, so there is no mesh to rebuild.</summary>
	public void ForceUpdate () { }
}
