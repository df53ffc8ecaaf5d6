using UnityEngine;

/// <summary>A progress bar: Progress (0 to 1) fills its sprite.</summary>
public class LoadingBar : MonoBehaviour
{
	public UIFilledSprite fill;

	public float Progress
	{
		get { return fill.fillAmount; }
		set { fill.fillAmount = value; }
	}
}
