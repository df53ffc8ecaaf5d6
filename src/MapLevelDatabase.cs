/*
 * Looks up levels and their extra data by id, and caches each level's progress, read on first use
 * from the PlayerPrefs keys MapLevel.<id>.bestScore, .stars and .missionComplete.
 * UpdateStateWithSession writes a completed session back to the cache and to those keys. The
 * remaining methods derive stars, unlock order, display ids, descriptions and themes from this
 * data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map's levels (Resources/MapLevelDatabase) and the player's progress in them, saved in PlayerPrefs.
/// </summary>
public class MapLevelDatabase : ScriptableObject
{
	public const string DEFAULT_THEME = "Forest";

	public List<MapLevel> levels = new List<MapLevel>();
	public List<MapLevelMetaData> metaData = new List<MapLevelMetaData>();
	public List<Texture2D> icons = new List<Texture2D>();		// by GameEventType
	public List<Texture2D> boostIcons = new List<Texture2D>();	// by BoostType

	private Dictionary<int, MapLevel.PersistableState> states = new Dictionary<int, MapLevel.PersistableState>();

	public MapLevel GetMapLevelById(int id)
	{
		foreach (MapLevel level in levels)
		{
			if (level.id == id)
				return level;
		}
		return null;
	}

	public MapLevelMetaData GetMetaDataFromId(int id)
	{
		foreach (MapLevelMetaData data in metaData)
		{
			if (data.id == id)
				return data;
		}
		// An id without metadata gets an empty instance with no boosts, never null.
		return new MapLevelMetaData();
	}

	public MapLevel.PersistableState GetMapLevelState(MapLevel level)
	{
		MapLevel.PersistableState state;
		if (!states.TryGetValue(level.id, out state))
		{
			string key = "MapLevel." + level.id;
			state = new MapLevel.PersistableState();
			state.bestScore = PlayerPrefs.GetInt(key + ".bestScore", 0);
			state.stars = PlayerPrefs.GetInt(key + ".stars", 0);
			state.missionComplete = PlayerPrefs.GetInt(key + ".missionComplete", 0) != 0;
			states[level.id] = state;
		}
		return state;
	}

	public void UpdateStateWithSession(MapLevelSession session)
	{
		if (!session.IsMissionComplete)
			return;

		MapLevel.PersistableState state = GetMapLevelState(session.Level);
		state.missionComplete = true;
		state.bestScore = Mathf.Max(state.bestScore, session.FullPoints);
		// Stars come from the best score, not from this session: with minScoreForStar 100, 200,
		// 300, a best of 250 gives 2 even if this run scored 120.
		state.stars = session.Level.GetStarsFromScore(state.bestScore);

		string key = "MapLevel." + session.Level.id;
		PlayerPrefs.SetInt(key + ".bestScore", state.bestScore);
		PlayerPrefs.SetInt(key + ".stars", state.stars);
		PlayerPrefs.SetInt(key + ".missionComplete", 1);
	}

	public int GetTotalStars()
	{
		int stars = 0;
		foreach (MapLevel level in levels)
		{
			stars += GetMapLevelState(level).stars;
		}
		return stars;
	}

	// The level before 3 is 2; before side quest 3-1 (3001) it is 3. Level 1 has none and is always open.
	public bool IsPreviousMapLeveMissionComplete(MapLevel level)
	{
		int previousId = level.id - 1;
		// A later side quest such as 3002 falls back to 3001, and 1001 becomes 1000 and then 1; a
		// previous id that no level has returns true.
		if (previousId >= 1000 && previousId % 1000 == 0)
			previousId /= 1000;

		MapLevel previous = GetMapLevelById(previousId);
		return previous == null || GetMapLevelState(previous).missionComplete;
	}

	public string GetMapLevelIdString(MapLevel level)
	{
		// 3001 shows as 3-1 and 3012 as 3-12.
		if (level.id >= 1000)
			return (level.id / 1000) + "-" + (level.id % 1000);
		return level.id.ToString();
	}

	public string GetMapLevelDescription(MapLevel level)
	{
		// The Missions sheet string for the event type gets mainGoal as {0}; without such a key,
		// the key itself is used as the format.
		return string.Format(Language.Get("MISSION_" + level.mainEventType, "Missions"), level.mainGoal);
	}

	public string GetThemeByLevel(MapLevel level)
	{
		return string.IsNullOrEmpty(level.theme) ? DEFAULT_THEME : level.theme;
	}
}
