/*
 * ScriptableObject asset holding achievement and leaderboard definitions plus spreadsheet and
 * worksheet name strings. Get scans achievements linearly and returns the first entry whose id
 * matches exactly, or null when none does.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements a database that defines game achievements where each
/// achievement specifies what criteria must be met to fulfil that
/// achievement
/// </summary>
///
public class GameServiceDatabase : ScriptableObject
{
	///////////////////////////////////////////////////////
	// BEGIN FIELDS
	//
	[HideInInspector]
	public List<AchievementData> achievements;
	[HideInInspector]
	public List<LeaderboardData> leaderboards;
	public string spreadsheet;
	public string achievementsWorksheet;
	public string leaderboardsWorksheet;
	//
	// END FIELDS
	///////////////////////////////////////////////////////

	public AchievementData Get (string id)
	{
		// With duplicate ids, the earliest entry in the list wins.
		int count = achievements.Count;
		for (int i = 0; i < count; i++) {
			var it = achievements[i];
			if (it.id == id) {
				return it;
			}
		}
		return null;
	}

	[System.Serializable]
	public class AchievementData
	{
		///////////////////////////////////////////////////////
		// BEGIN FIELDS
		//
		public string id;
		public string title;
		public string description;
		/// <summary>
		/// The objective and pickupRequired fields reuse the event and pickup enums, tying each
		/// achievement to a GameEventType.
		/// </summary>
		public GameEventType objective;
		public PickupType pickupRequired;
		public int goalNumber;
		public bool acrossSessions;
		public string gameServiceIdIos;
		public string gameServiceIdAndroidDev;
		public string gameServiceIdAndroidProd;
		//
		// END FIELDS
		///////////////////////////////////////////////////////

		public string GameServiceId {
			get {
				return gameServiceIdAndroidProd;
			}
		}
	}

	[System.Serializable]
	public class LeaderboardData
	{
		///////////////////////////////////////////////////////
		// BEGIN FIELDS
		//
		public string description;
		/// <summary>
		/// The bounds of a level range are only stored here; nothing in this class compares
		/// levelFrom with levelTo.
		/// </summary>
		public int levelFrom;
		public int levelTo;
		public string gameServiceIdIos;
		public string gameServiceIdAndroidDev;
		public string gameServiceIdAndroidProd;
		//
		// END FIELDS
		///////////////////////////////////////////////////////

		public string GameServiceId {
			// Returns the Android production id, as for achievements.
			get {
				return gameServiceIdAndroidProd;
			}
		}
	}
}
