using UnityEngine;

public enum VerticalAnchor
{
    Bottom,
    Middle,
    Top,
    None,
    TopAndBottom,
}
public enum HorizontalAnchor
{
    Left,
    Middle,
    Right,
    None,
    LeftAndRight,
}

[ExecuteInEditMode]
public class UISpriteContainer : MonoBehaviour
{
    public HorizontalAnchor HorizontalAnchor;
    public VerticalAnchor VerticalAnchor;
    public bool Square = false;
    public bool MaintainAspect = false;
}
