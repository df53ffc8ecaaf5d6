/*
 * Holds the pair of sprites that ChangeTab toggles, so that one of the two shows per tab.
 */
using UnityEngine;

public class ShopTabButton : MonoBehaviour
{
	public UISprite activeSprite;
	public UISprite inactiveSprite;
}
