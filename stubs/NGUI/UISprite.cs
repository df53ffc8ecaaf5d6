// Stand-in for NGUI 2.x (UISprite, UISlicedSprite, UIFilledSprite and the fork's UIPieSprite): keep atlas, sprite name, fill and angle; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UISlicedSprite : UISprite
{
	/// <summary>The sprite's inner rectangle, in the atlas' coordinates.</summary>
	[SerializeField] protected Rect mInner;
}

public class UIFilledSprite : UISprite
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UIPieSprite : UISprite
{
	/// <summary>The angle in degrees that the pie shows.</summary>
	public float DeltaAngle;
}
