using System;
using UnityEngine;

/// <summary>
/// Tells listeners about every button click (value null) and press (value true).
/// </summary>
public static class UIGlobalEvents
{
	public static event Action<GameObject, object> OnClick;

	public static void InvokeButtonClick(GameObject go)
	{
		if (OnClick != null)
			OnClick(go, null);
	}

	public static void InvokeButtonPress(GameObject go)
	{
		if (OnClick != null)
			OnClick(go, true);
	}
}
