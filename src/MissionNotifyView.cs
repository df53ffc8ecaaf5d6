/*
 * Shows a notification with an optional icon, which is hidden when no texture is assigned, and
 * closes itself with result 0 two seconds after appearing.
 */
using UnityEngine;
using System.Collections;

public class MissionNotifyView : View
{
	public Texture iconTexture;
	public UILabel label;
	public UILabel subtitle;
	public TextureQuad icon;
	
	void ViewWillAppear()
	{
		icon.gameObject.active = iconTexture != null;
		icon.renderer.material.mainTexture = iconTexture;
	}
	
	void ViewAppear()
	{
		StartCoroutine(DelayedEnd());
	}
	
	IEnumerator DelayedEnd()
	{
		yield return new WaitForSeconds(2);
		EndModal(0);
	}
}
