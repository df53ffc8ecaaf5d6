/*
 * Streams level modules upward as the camera climbs and runs per-frame gameplay upkeep for the
 * active level session. OnEnable waits until Start has run. It then clears the module and element
 * caches and installs a spawn hook that swaps elements while bounce logic is active. It also loads
 * an optional help trail and places the first module at the origin. Each frame where the cache is
 * not loading, Update sets difficulty speed and loads the next module on top of the current one
 * once the camera passes nextThreshold. It also times falling rocks and keeps the kill trigger
 * below the player's best height.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModuleController : MonoBehaviour
{
	#region Rank and Index Providers
	public interface IRankAndIndexProvider
	{
		bool HasMore();
		RankAndIndex GetNext();
	}

	public struct RankAndIndex
	{
		public int rank;
		public int index;

		public RankAndIndex(int rank, int index)
		{
			this.rank = rank;
			this.index = index;
		}
	}

	public IRankAndIndexProvider defaultRankAndIndexProvider;
	public IRankAndIndexProvider overrideRankAndIndexProvider;
	public IRankAndIndexProvider developerRankAndIndexProvider;
	#endregion

	public KillTrigger killTrigger;
	public GameObject HelpTrail { get; private set; }

	private ModuleCache moduleCache;
	private float nextThreshold;
	private float timeToFallingRock;
	/// <summary>
	/// OnEnable runs before Start on the first enable, so this flag makes that first call return
	/// early. Start then calls OnEnable itself once scene objects exist. Later re-enables run it
	/// directly.
	/// </summary>
	private bool hasStartBeenCalled = false;
	public DailyLetter dailyLetterPrefab;
	private float timeToNextPowerUp;

	void Awake()
	{
	}

	void Start()
	{
		hasStartBeenCalled = true;
		OnEnable();
	}

	void OnEnable()
	{
		if (!hasStartBeenCalled) return;

		// The power-up countdown is reset only while today's daily challenge is unfinished; Update
		// counts it down.
		if (!Director.DailyChallengeManager.TodayIsCompleted)
			timeToNextPowerUp = GameSettings.timeBetweenDailyLetters;

		moduleCache = Director.ModuleCache;
		moduleCache.DespawnAllModules();
		Director.GameElementCache.DespawnAllGameElements();
		// From here on every cached spawn passes through OnCacheWillSpawn, which may change the
		// element id and position.
		moduleCache.OnWillSpawn = OnCacheWillSpawn;

		defaultRankAndIndexProvider = new RankAndIndexProviderDefault(Game.Instance.ActiveMapLevelSession.Level);

		// Levels whose goal is height get a finish line at x -10, with y equal to mainGoal.
		if (Game.Instance.ActiveMapLevelSession.Level.mainEventType == GameEventType.HeightIncreased)
			Director.GameElementCache.Spawn(GameElementSettings.Id.FinishLine, new Vector3(-10f, Game.Instance.ActiveMapLevelSession.Level.mainGoal, 0f));

		// clear any help trails
		if (HelpTrail != null)
		{
			Destroy(HelpTrail.gameObject);
			HelpTrail = null;
		}

		// load the trail for this level
		string path = "Trails/" + Game.Instance.ActiveMapLevelSession.Level.sceneName;
		// Resources.Load returns null when no trail exists for the scene, leaving HelpTrail null
		// and HasHelpTrail false.
		var p = Resources.Load(path);
		if (p != null)
		{
			HelpTrail = (GameObject)Instantiate(p);

			if (ThemeManager.ActiveTheme == "LavaCave")
			{
				MeshRenderer mr = HelpTrail.GetComponentInChildren<MeshRenderer>();
				mr.material = Director.Instance.altenateHelpTrailMaterialBlack;
			}
			else if (ThemeManager.ActiveTheme == "TikiFortress")
			{
				MeshRenderer mr = HelpTrail.GetComponentInChildren<MeshRenderer>();
				mr.material = Director.Instance.altenateHelpTrailMaterialOrange;
			}
			// The trail starts hidden until ActivateHelpTrail(true) is called.
			HelpTrail.SetActive(false);
		}

		// check if we're debugging a module
		var tempModule = (Module)FindObjectOfType(typeof(Module));
		// A Module already present in the scene is replaced by the same module from the cache. Its
		// rank and index are looked up from the loaded scene name, so the cache tracks it like any
		// other.
		if (tempModule)
		{
			int identifier = moduleCache.GetIdentifierForModuleScene(Application.loadedLevelName);
			int rank = moduleCache.GetModuleRankFromIdentifier(identifier);
			int index = moduleCache.GetModuleIndexFromIdentifier(identifier);

			// If we've been placed in the scene directly, destroy the module we placed in the scene and spawn it from the cache
			Destroy(tempModule.gameObject);
			NextModuleImmediate(new Vector3(0, 0, 0), new RankAndIndex(rank, index));
		}
		else
			NextModuleImmediate(new Vector3(0, 0, 0), GetNextRankAndIndex());
	}

	public bool HasHelpTrail
	{
		get
		{
			return HelpTrail != null;
		}
	}

	public void ActivateHelpTrail(bool activate)
	{
		if (HelpTrail != null)
		{
			HelpTrail.SetActive(activate);
		}
	}

	void OnDisable()
	{
		if (HelpTrail != null)
			Destroy(HelpTrail.gameObject);
		HelpTrail = null;
	}

	/// <summary>
	/// wantedId defaults to the serialized id and newPos passes through unchanged unless bounce
	/// logic is active. In that case platforms of all three kinds become bumpers shifted by
	/// bumperReplacePlatformOffset, thorns become stars, and stompable critters become Unknown.
	/// </summary>
	private void OnCacheWillSpawn(SerializedGameElement serializedGameElement, out GameElementSettings.Id wantedId, ref Vector3 newPos)
	{
		wantedId = serializedGameElement.gameElementId;

		// Replace platforms with bumpers and thorns with stars to avoid stuck situations
		if (Player.Instance != null && Player.Instance.allBounceLogic.IsActive)
		{
			if (wantedId == GameElementSettings.Id.Platform || wantedId == GameElementSettings.Id.PlatformBreakable || wantedId == GameElementSettings.Id.PlatformDeadly)
			{
				newPos = newPos + GameSettings.bumperReplacePlatformOffset;
				wantedId = GameElementSettings.Id.Bumper;
			}
			else if (wantedId == GameElementSettings.Id.Thorn)
			{
				wantedId = GameElementSettings.Id.Star;
			}
			else if (wantedId == GameElementSettings.Id.StompableCritter)
			{
				wantedId = GameElementSettings.Id.Unknown;
			}
		}
	}

	void NextModuleImmediate(Vector3 newPos, RankAndIndex rankAndIndex)
	{
		// This is really stupid, just assume we're not perf critical here
		float tempTopOffset = moduleCache.GetModuleHeight(rankAndIndex.rank, rankAndIndex.index);

		moduleCache.LoadNextModuleImmediate(rankAndIndex.rank, rankAndIndex.index, newPos);
		// The threshold is the module's top minus the full camera view height (twice
		// orthographicSize). Example: base y 0, height 40 and orthographic size 5 give 30, so the
		// next module loads once the camera's y passes 30.
		nextThreshold = newPos.y + tempTopOffset - Camera.main.orthographicSize * 2;
	}

	void NextModuleAsync()
	{
		SerializedModule currentModule = moduleCache.CurrentModuleInfo.module;
		// The new module's base sits exactly on the top of the current one.
		Vector3 newPos = moduleCache.CurrentModuleInfo.modulePos + new Vector3(0f, currentModule.height);

		// This is really stupid, just assume we're not perf critical here
		float tempTopOffset;
		{
			RankAndIndex rankAndIndex = GetNextRankAndIndex();
			tempTopOffset = moduleCache.GetModuleHeight(rankAndIndex.rank, rankAndIndex.index);
			moduleCache.LoadNextModuleAsync(rankAndIndex.rank, rankAndIndex.index, newPos);
		}
		nextThreshold = newPos.y + tempTopOffset - Camera.main.orthographicSize * 2;
	}

	/// <summary>
	/// The override provider wins while it has entries, then the default one; when both are
	/// exhausted or null, rank 0 index 0 is used.
	/// </summary>
	RankAndIndex GetNextRankAndIndex()
	{
		// first try our overrides
		if (overrideRankAndIndexProvider != null && overrideRankAndIndexProvider.HasMore())
			return overrideRankAndIndexProvider.GetNext();
		else if (defaultRankAndIndexProvider != null && defaultRankAndIndexProvider.HasMore())
			return defaultRankAndIndexProvider.GetNext();
		else
			return new RankAndIndex(0, 0);
	}

	void Update()
	{
		// Nothing else runs this frame while a module is loading, including difficulty, rocks and
		// the kill trigger.
		if (moduleCache.IsLoading)
			return;

		if (Camera.main == null)
			return;

		GameEssientials.FoliageController.Update();

		// time between powerups
		if (timeToNextPowerUp > 0f)
			timeToNextPowerUp -= Time.deltaTime;

		if (!GameEssientials.GameHUD.ReadyGoSignIsShowing && !Player.Instance.IsDead)
		{
			// Mathf.Lerp clamps its factor to 0..1, so speed reaches its maximum at
			// gameSpeedMaxAtHeight. Example: best height 250 with a max height of 1000 gives 0.25
			// of the way from min to max. Fever mode replaces the factor with its own value.
			float depth = Player.Instance.BestHeight / GameSettings.gameSpeedMaxAtHeight;
			if (GameEssientials.Instance.FeverMode.IsActive)
				depth = GameEssientials.Instance.FeverMode.GetGameSpeed;
			Director.Instance.GameDifficultySpeed = Mathf.Lerp(GameSettings.gameSpeedMin, GameSettings.gameSpeedMax , depth);
		}

		// At most one module is requested per frame.
		if (Camera.main.transform.position.y > nextThreshold)
		{
			NextModuleAsync();
		}
		CheckForFallingRocks();

		// update kill zone
		float newOffsetY = Player.Instance.BestHeightInWorldPos - GameSettings.killTriggerOffset - killTrigger.transform.localScale.y * 0.5f;
		killTrigger.transform.position = new Vector3(0f, newOffsetY, 0f);
	}

	public void CheckForFallingRocks()
	{
		// Falling rocks follow the module spanning 5 units either side of the best height; with
		// none, the timer does not count down.
		SerializedModule module = moduleCache.GetModuleContainingRange(Player.Instance.BestHeightInWorldPos - 5f, Player.Instance.BestHeightInWorldPos + 5f);
		if (module == null)
			return;

		// if it's possible to have falling rocks...
		if (module.fallingRockMode != FallingRockMode.Off)
		{
			// Intervals are at least 3 seconds. Taking the minimum lets a shorter interval take
			// effect at once: 8 seconds left with a new interval of 4 becomes 4.
			float interval = Mathf.Max(module.fallingRockInterval, 3f);
			timeToFallingRock = Mathf.Min(timeToFallingRock, interval);

			if (timeToFallingRock <= 0f)
			{
				timeToFallingRock = interval;
				SpawnRandomFallingRock();
			}
		}

		if (timeToFallingRock > 0f)
			timeToFallingRock -= Time.deltaTime;
	}

	public void SpawnRandomFallingRock()
	{
		StartCoroutine(SpawnFallingRockCr());
	}

	/// <summary>
	/// For 1.5 seconds a danger indicator is kept 11 units above the camera. It homes toward the
	/// player's x at fallingRockHomingSpeed, holding still within 0.2 units. The rock then spawns
	/// at the indicator's last position, and the indicator is hidden one frame later.
	/// </summary>
	private System.Collections.IEnumerator SpawnFallingRockCr()
	{
		Vector3 pos = Vector3.zero;
		pos.x = Mathf.Clamp(Player.Instance.transform.position.x, -6f, 6f);
		pos.y = GameEssientials.GameCamera.transform.position.y + 250f;

		int id = GameEssientials.GameHUD.ShowDangerIndicator(1.5f);

		float time = 1.5f;
		while (time > 0f)
		{
			float difx = Player.Instance.transform.position.x - pos.x;
			if (difx > 0.2f)
			{
				pos.x += Time.deltaTime * GameSettings.fallingRockHomingSpeed;
			}
			else if (difx < -0.2f)
			{
				pos.x -= Time.deltaTime * GameSettings.fallingRockHomingSpeed;
			}

			pos.y = GameEssientials.GameCamera.transform.position.y + 11f;
			GameEssientials.GameHUD.UpdateDangerIndicator(id, pos);

			time -= Time.deltaTime;
			yield return null;
		}

		Director.GameElementCache.Spawn(GameElementSettings.Id.FallingRock, pos);
		yield return null;

		GameEssientials.GameHUD.HideDangerIndicator(id);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;

		// Draws the load threshold as a yellow line from x -7 to 7 in the editor.
		Vector3 left = new Vector3(-7f, nextThreshold, 0f);
		Vector3 right = new Vector3(7f, nextThreshold, 0f);

		Gizmos.DrawLine(left, right);
	}
}
