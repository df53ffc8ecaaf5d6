// Stand-in for the SysFont plugin (UISysFontLabel): an NGUI widget that prints text with a system font; keeps the text, nothing is drawn.
using UnityEngine;

public class UISysFontLabel : UIWidget
{
	[SerializeField] string mText = "";

	public string Text { get { return mText; } set { mText = value; } }
}
