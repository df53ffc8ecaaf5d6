/// <summary>
/// What the ShareView is handed and hands back: the services the level result was already shared to.
/// </summary>
public class ShareViewParams
{
	public bool[] shared = new bool[(int)SocialSharingHelper.ServiceType._total];

	public int GetNumberOfAvailableShareServices()
	{
		int available = 0;
		foreach (bool s in shared)
		{
			if (!s)
				available++;
		}
		return available;
	}
}
