/*
 * Holds a serializable list of ranks, each with modules that carry a scene path and two tag lists;
 * GetRank looks up a rank by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModuleTagsDatabase : ScriptableObject
{
	[System.Serializable]
	public class Rank
	{
		public string name;
		public List<Module> modules = new List<Module>();
	}

	[System.Serializable]
	public class Module
	{
		public string name;
		public string scenePath;
		public List<string> manualTags = new List<string>();
		public List<string> filteredAutoTags = new List<string>();
	}

	public List<Rank> ranks = new List<Rank>();

	public void Clear()
	{
		ranks.Clear();
	}

	/// <summary>
	/// Scans in list order and returns the first rank whose name matches exactly, or null when none
	/// does.
	/// </summary>
	public Rank GetRank(string rankName)
	{
		foreach (Rank r in ranks)
		{
			if (r.name == rankName)
				return r;
		}
		return null;
	}

}
