/// <summary>
/// Kinds of notification item; None is zero, so it is the default value.
/// </summary>
public enum NotificationItemType
{
	None = 0,
	Bag,
	MysteryBox,
	SuperMysteryBox
}
