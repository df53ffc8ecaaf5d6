/// <summary>
/// The depth layers of the game world; the camera looks along +z, so back layers get larger z.
/// </summary>
public static class Layer
{
	public enum Layers
	{
		GameElements,
		FoliageBack,
		Backdrop
	}

	static readonly float[] depths = { 0f, 2f, 50f };

	public static float DepthFromLayer(Layers layer)
	{
		return depths[(int)layer];
	}
}
