// Stand-in for NGUI 2.x (UILabel, customised fork with gradient and stroke): keeps text, font and colors; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] bool mEncoding = true;
	[SerializeField] Color mEffectColor = Color.black;

	// Members of the game's NGUI fork.
	public bool useGradient;
	public Color gradientColorEnd = Color.white;
	public Color strokeColor = Color.black;

	public string text { get { return mText; } set { mText = value != null ? value : ""; } }

	public UIFont font { get { return mFont; } set { mFont = value; } }

	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }

	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	/// <summary>Fork: the size of the printed text, in lines.</summary>
	public Vector2 CalculateSize ()
	{
		return UIFont.Measure(mText, mEncoding);
	}
}
