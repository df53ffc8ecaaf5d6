/*
 * Exposes one UILabel field for other components to fill in.
 */
using UnityEngine;

public class BestHeightMarker : MonoBehaviour 
{
	public UILabel label;
}
