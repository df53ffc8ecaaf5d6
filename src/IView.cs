/// <summary>
/// Anchor and fade enums for views; each enum's first member is explicitly zero.
/// </summary>
public enum HorizontalAnchor
{
	None = 0,
	Left,
	Right,
	LeftAndRight
}

public enum IViewFadeDirection
{
	In = 0,
	Out
}

public enum VerticalAnchor
{
	None = 0,
	Top,
	Bottom,
	TopAndBottom,
	Relative
}
