/*
 * Slide-in notification that shows its icon only when spriteName is set, then closes itself with
 * EndModal(0) three seconds after it appears.
 */
using System.Collections;
using Fibers;
using UnityEngine;

public class UINotifyView : View
{
	public string spriteName;

	public UILabel label;
	public UILabel subtitle;
	public UISprite icon;

	void ViewWillAppear ()
	{
		icon.gameObject.active = !string.IsNullOrEmpty(spriteName);
		icon.spriteName = spriteName;
	}

	void ViewAppear ()
	{
		StartCoroutine(DelayedEnd());
	}

	IEnumerator DelayedEnd()
	{
		yield return new WaitForSeconds(3.0f);

		EndModal(0);
	}
}
