using UnityEngine;

/// <summary>
/// The modules a level plays: first the level's own module (the one named after its sceneName), when
/// the ModuleCache has one; then a random module of each rank in turn from rank 1 (rank 0 holds the levels'
/// own modules), staying on the last rank.
/// </summary>
public class RankAndIndexProviderDefault : ModuleController.IRankAndIndexProvider
{
	MapLevel level;
	int modulesGiven;

	public RankAndIndexProviderDefault(MapLevel level)
	{
		this.level = level;
	}

	public bool HasMore()
	{
		return Director.ModuleCache.GetNumRanks() > 0;
	}

	public ModuleController.RankAndIndex GetNext()
	{
		ModuleCache cache = Director.ModuleCache;
		if (modulesGiven++ == 0 && !string.IsNullOrEmpty(level.sceneName) && cache.HasModuleScene(level.sceneName))
		{
			int id = cache.GetIdentifierForModuleScene(level.sceneName);
			return new ModuleController.RankAndIndex(cache.GetModuleRankFromIdentifier(id), cache.GetModuleIndexFromIdentifier(id));
		}
		int rank = Mathf.Min(Mathf.Max(modulesGiven - 1, 1), cache.GetNumRanks() - 1);
		return new ModuleController.RankAndIndex(rank, cache.GetRandomUnloadedModuleIndexAtRank(rank));
	}
}
