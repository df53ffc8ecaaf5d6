using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The kinds of game element. A kind's type id (the name of its prefab) is the name of its Id.
/// </summary>
public static class GameElementSettings
{
	public enum Id
	{
		NULL,
		Unknown = NULL,
		Platform,
		PlatformBreakable,
		PlatformDeadly,
		MovingPlatform,
		Bumper,
		Bird,
		Star,
		MysteryBox,
		Magnet,
		Rocket,
		DoubleStars,
		AllBouncers,
		Drifter,
		Thorn,
		StompableCritter,
		FallingRock,
		FallingRockSpawner,
		ParachuteMine,
		PeekingTiki,
		ClimbingTiki,
		BallCage,
		BallCageKey,
		TukaFeather,
		Butterfly,
		DailyLetter,
		FinishLine,
		PlayerStart,
		HelpTrailJumpIcon,
		TutorialDoubleJumpLine,
		TutorialShowFingerHelper
	}

	public class IdTypeComparer : IEqualityComparer<Id>
	{
		public static readonly IdTypeComparer Instance = new IdTypeComparer();

		public bool Equals(Id x, Id y)
		{
			return x == y;
		}

		public int GetHashCode(Id obj)
		{
			return (int)obj;
		}
	}

	static Dictionary<string, Id> typeIdToId;
	public static Dictionary<string, Id> TypeIdToId
	{
		get
		{
			if (typeIdToId == null)
			{
				typeIdToId = new Dictionary<string, Id>();
				foreach (Id id in Enum.GetValues(typeof(Id)))
					typeIdToId[id.ToString()] = id;
			}
			return typeIdToId;
		}
	}

	// How many of each are made when the game elements are cached; the others are made when first spawned.
	public static readonly Dictionary<Id, int> PreloadAmounts = new Dictionary<Id, int>(IdTypeComparer.Instance)
	{
		{ Id.Platform, 10 },
		{ Id.PlatformBreakable, 4 },
		{ Id.Bumper, 4 },
		{ Id.Star, 20 },
	};

	public static GameObject LoadSystemPrefab(string typeId)
	{
		return LoadSystemPrefab(typeId, false);
	}

	/// <summary>
	/// The prefab GameElements/&lt;active theme&gt;/typeId, or else (unless themeOnly) GameElements/typeId.
	/// </summary>
	public static GameObject LoadSystemPrefab(string typeId, bool themeOnly)
	{
		GameObject prefab = Resources.Load("GameElements/" + ThemeManager.ActiveTheme + "/" + typeId) as GameObject;
		if (prefab == null && !themeOnly)
			prefab = Resources.Load("GameElements/" + typeId) as GameObject;
		return prefab;
	}
}
