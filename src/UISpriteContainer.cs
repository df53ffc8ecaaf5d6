/*
 * Holds two anchor settings and two shape flags as public fields, with no logic.
 */
using UnityEngine;


[ExecuteInEditMode]
public class UISpriteContainer : MonoBehaviour
{
    public HorizontalAnchor HorizontalAnchor;
    public VerticalAnchor VerticalAnchor;
    public bool Square = false;
    public bool MaintainAspect = false;
}
