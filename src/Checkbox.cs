/*
 * Shows one of two sprites according to a checked flag and flips it on press, calling changedEvent
 * with the new state; setting isChecked from code updates the sprites but raises no event.
 */
using UnityEngine;
using System;

public class Checkbox : MonoBehaviour
{
	public UISprite checkedGfx;
	public UISprite uncheckedGfx;
	
	bool _isChecked = false;

	public Action<bool> changedEvent;

	void Awake()
	{
		UpdateFromIsChecked();
	}
	
	void Pressed (UIEvent e)
	{
		Toggle();
	}

	public bool isChecked {
		get{
			return _isChecked;
		} set
		{
			_isChecked = value;
			UpdateFromIsChecked();
		}
	}
	
	private void Toggle()
	{
		isChecked = !isChecked;
		UpdateFromIsChecked();
		
		if (changedEvent != null)
		{
			changedEvent(isChecked);
		}
	}
	
	private void UpdateFromIsChecked()
	{
		checkedGfx.gameObject.SetActiveRecursively(isChecked);
		// The unchecked sprite is optional, but checkedGfx must be assigned.
		if (uncheckedGfx != null)
		{
			uncheckedGfx.gameObject.SetActiveRecursively(!isChecked);
		}
	}
}
