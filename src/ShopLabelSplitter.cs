/*
 * Holds the label and localization component that ShopViewController fills in on title rows.
 */
using UnityEngine;

public class ShopLabelSplitter : MonoBehaviour
{
	public UILabel label;
	public UILocalize localize;
}
