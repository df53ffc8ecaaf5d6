// Stand-in for the maker's game server clients (leaderboards, cloud user): no server is reached, so there is no user and no score.
using System.Collections.Generic;

public class LeaderboardManager
{
	/// <summary>The top scores of a level as last fetched; nothing is ever fetched here.</summary>
	public List<CloudScore> GetCachedCloudScores (int levelId)
	{
		return new List<CloudScore>();
	}
}

public class CloudClient
{
	public CachedMe CachedMe { get { return null; } }
}

public class CloudScore
{
	public string UserId;
}
