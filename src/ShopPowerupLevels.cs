/*
 * Shows a powerup's upgrade level as a row of on and off boxes, and shows the buy button only
 * while the powerup is unlocked.
 */
using UnityEngine;

public class ShopPowerupLevels : MonoBehaviour
{
	public UISprite[] levels;
	public GameObject buyButton;
	
	public void Refresh(PickupType powerupType, bool isUnlocked)
	{
		// A locked powerup passes -1, so no index satisfies i <= level and every box shows as off.
		SetLevel(isUnlocked ? Director.UserSettingsManager.Powerups.GetModifierLevel(powerupType) : -1);
		buyButton.SetActiveRecursively(isUnlocked);
	}
	
	private void SetLevel(int level)
	{
		for (int i = 0; i < levels.Length; i++) 
		{
			// The level is zero-based and inclusive: level 2 lights boxes 0, 1 and 2 and leaves
			// the rest off.
			levels[i].spriteName =  i <= level ? "ui_upgradebox_on" : "ui_upgradebox_off" ;
		}
	}
}
