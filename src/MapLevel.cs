using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level of the map, set by the MapLevelDatabase data file.
/// </summary>
[Serializable]
public class MapLevel
{
	public int id;								// page * 1000 + level for side quests, e.g. 3001 is "3-1"
	public string sceneName;
	public string theme;
	public GameEventType mainEventType;			// what the mission counts
	public float mainGoal;						// how many of it (height in meters for HeightIncreased)
	public float timeLimit;
	public bool disableClock;
	public List<int> minScoreForStar = new List<int>();	// score for 1, 2 and 3 stars
	public string CharacterIdToUnlock;			// outfit preset rescued in this level

	public int GetStarsFromScore(int score)
	{
		int stars = 0;
		for (int i = 0; i < minScoreForStar.Count; i++)
		{
			if (score >= minScoreForStar[i])
				stars = i + 1;
		}
		return stars;
	}

	public Texture2D GetMissionTexture()
	{
		return Director.MapLevelDatabase.icons[(int)mainEventType];
	}

	/// <summary>
	/// What the player has achieved in a level.
	/// </summary>
	public class PersistableState
	{
		public int bestScore;
		public int stars;
		public bool missionComplete;
	}
}

/// <summary>
/// Extra data of a level: the boosts offered before it starts.
/// </summary>
[Serializable]
public class MapLevelMetaData
{
	public int id;
	public List<BoostType> boosts = new List<BoostType>();
}
