/*
 * The game's services are set up in three stages, each separated by a yield return null. The first
 * stage creates the view manager, the UI camera, localization, configuration, the databases and
 * user settings. The second creates the online and purchase services, sounds, music and the
 * managers. The third loads the caches and analytics. The static properties are filled as each
 * stage runs, so a reader that runs before its stage finds null. Once loading ends, GameLoaded
 * either shows the map or runs the first-play sequence: comics, then the first level, whose
 * opening module comes from TutorialModuleProvider, guided by a Tutorial until the level's session
 * ends.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's hub: one persistent object that creates the managers and databases and hands them out.
/// </summary>
public class Director : MonoBehaviour
{
	public static Director Instance { get; private set; }

	public static ViewManager ViewManager { get; private set; }
	public static ConfigurationManager ConfigurationManager { get; private set; }
	public static UserSettingsManager UserSettingsManager { get; private set; }
	public static MapLevelDatabase MapLevelDatabase { get; private set; }
	public static OutfitDatabase OutfitDatabase { get; private set; }
	public static PrefabCache PrefabCache { get; private set; }
	public static GameSounds GameSounds { get; private set; }
	public static AchievementManager AchievementManager { get; private set; }
	public static InAppPurchaseManager InAppPurchaseManager { get; private set; }
	public static AdProviderManager AdProviderManager { get; private set; }
	public static FacebookClient FacebookClient { get; private set; }
	public static FacebookOpenGraphManager FacebookOpenGraphManager { get; private set; }
	public static GooglePlayClient GooglePlayClient { get; private set; }
	public static EveryplayManager EveryplayManager { get; private set; }
	public static LeaderboardManager LeaderboardManager { get; private set; }
	public static CloudClient CloudClient { get; private set; }
	public static GameElementCache GameElementCache { get; private set; }
	public static ModuleCache ModuleCache { get; private set; }
	public static FoliageCache FoliageCache { get; private set; }
	public static MysteryBoxManager MysteryBoxManager { get; private set; }
	public static BadgeManager BadgeManager { get; private set; }
	public static DailyChallengeManager DailyChallengeManager { get; private set; }
	public static WatchVideoEarnDiamondsManager WatchVideoEarnDiamondsManager { get; private set; }

	public static int MOCKUP_numberOfTimesVisitedMenu;

	public MysteryBoxDatabase mysteryBoxDatabase;
	public NotificationDatabase notificationDatabase;
	public Material altenateHelpTrailMaterialBlack;
	public Material altenateHelpTrailMaterialOrange;
	public AudioSource BackgroundMusic;

	/// <summary>
	/// This is the real time between the two latest Update calls; it stays 0 until Update has run
	/// once.
	/// </summary>
	public float DeltaRealTime { get; private set; }
	public bool GamePaused { get; set; }
	public bool CanMissionsGiveXpInstantly { get; set; }
	public float GameDifficultySpeed { get; set; }

	/// <summary>
	/// At 30 frames per second, a fade takes about a third of a second.
	/// </summary>
	private const int VIGNETTE_FADE_FRAMES = 10;
	private float lastRealTime;

	#region initialization
	/// <summary>
	/// This equals the number of yield return null steps in CreateInstanceIfMissingCR.
	/// </summary>
	public static int CreateInstanceIfMissingYieldCount = 3;

	/// <summary>
	/// Steps the coroutine until it ends within this one call, so no frame passes between the
	/// stages.
	/// </summary>
	public static void CreateInstanceIfMissing()
	{
		IEnumerator e = CreateInstanceIfMissingCR();
		while (e.MoveNext())
		{
		}
	}

	public static IEnumerator CreateInstanceIfMissingCR()
	{
		// AddComponent below runs Awake at once, which sets Instance, so any later call stops
		// here.
		if (Instance != null)
			yield break;

		Director director = new GameObject("Director").AddComponent<Director>();
		ViewManager = director.CreateChild<ViewManager>("ViewManager");
		UICamera uiCamera = director.CreateChild<UICamera>("UICamera");
		uiCamera.transform.position = new Vector3(0f, 0f, -10f);
		uiCamera.gameObject.AddComponent<Camera>().orthographic = true;
		NGUILocalizationProvider.Init();
		ConfigurationManager = new ConfigurationManager();
		MapLevelDatabase = Resources.Load("MapLevelDatabase") as MapLevelDatabase;
		OutfitDatabase = Resources.Load("OutfitDatabase") as OutfitDatabase;
		// User settings are built from the configuration, so ConfigurationManager has to exist
		// first.
		UserSettingsManager = new UserSettingsManager(ConfigurationManager.Config);
		// An empty skin id marks settings that have never held an outfit; the first preset becomes
		// the whole outfit.
		if (string.IsNullOrEmpty(UserSettingsManager.SkinAccessoryItemID))
			UserSettingsManager.SetWholeOutfit(OutfitDatabase.presets[0]);

		yield return null;

		AdProviderManager = new AdProviderManager();
		FacebookClient = new FacebookClient();
		FacebookOpenGraphManager = new FacebookOpenGraphManager();
		GooglePlayClient = new GooglePlayClient();
		EveryplayManager = new EveryplayManager();
		LeaderboardManager = new LeaderboardManager();
		CloudClient = new CloudClient();
		InAppPurchaseManager = new InAppPurchaseManager(new StoreStandIn(), ConfigurationManager.Config);
		AchievementManager = new AchievementManager();
		PrefabCache = new PrefabCache();
		GameSounds = director.CreateChild<GameSounds>("GameSounds");
		// The UI sounds come from GameSounds, so it has to be created before them.
		UISounds uiSounds = director.gameObject.AddComponent<UISounds>();
		uiSounds.Button = GameSounds.CreateSound("Button");
		uiSounds.Swipe = GameSounds.CreateSound("Swipe");
		uiSounds.Initialize();
		director.BackgroundMusic = director.gameObject.AddComponent<AudioSource>();
		director.BackgroundMusic.clip = (AudioClip)Resources.Load("Sounds/Music", typeof(AudioClip));
		director.BackgroundMusic.loop = true;
		director.BackgroundMusic.Play();
		director.altenateHelpTrailMaterialBlack = (Material)Resources.Load("Materials/HelpTrailBlack", typeof(Material));
		director.altenateHelpTrailMaterialOrange = (Material)Resources.Load("Materials/HelpTrailOrange", typeof(Material));

		director.mysteryBoxDatabase = Resources.Load("MysteryBoxDatabase") as MysteryBoxDatabase;
		director.mysteryBoxDatabase.AssembleSequences();
		director.notificationDatabase = Resources.Load("NotificationDatabase") as NotificationDatabase;
		MysteryBoxManager = new MysteryBoxManager();
		BadgeManager = new BadgeManager();
		DailyChallengeManager = new DailyChallengeManager();
		WatchVideoEarnDiamondsManager = new WatchVideoEarnDiamondsManager();

		yield return null;

		GameElementCache = director.CreateChild<GameElementCache>("GameElementCache");
		GameElementCache.Load();
		ModuleCache = director.CreateChild<ModuleCache>("ModuleCache");
		// LoadAsync is drained here, so the module cache is fully loaded before this stage yields.
		for (IEnumerator e = ModuleCache.LoadAsync(); e.MoveNext(); )
		{
		}
		FoliageCache = new FoliageCache();
		FoliageCache.Load();
		Analytics.EnsureInitialized();

		yield return null;
	}

	/// <summary>
	/// The children are parented under the Director, so they share its hierarchy and lifetime.
	/// </summary>
	private T CreateChild<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = transform;
		return go.AddComponent<T>();
	}
	#endregion

	void Awake()
	{
		Instance = this;
		lastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		DeltaRealTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
	}

	// The loading screen is done: it goes, and the map shows with the main menu; until the tutorial has
	// been seen, the first play comes before the map.
	public void GameLoaded(GameObject loadingObject, bool initialLaunch = false)
	{
		// The loading object is destroyed before either path starts, so it never overlaps the
		// first play or the map.
		Destroy(loadingObject);
		if (!Persistence.HasSeenTutorial)
			FiberCtrl.Pool.Run(FirstPlayCr(initialLaunch));
		else
			MapMenu.Instance.Show();
	}

	// The story comic (at the first launch), the tutorial comic strip, then the first level played from
	// the tutorial module with the Tutorial guiding it; the tutorial hands over to the level (GameToGame).
	IEnumerator FirstPlayCr(bool initialLaunch)
	{
		if (initialLaunch)
			yield return ViewManager.ShowModalOverlayCr("UI/ComicView");
		yield return ViewManager.ShowModalOverlayCr("UI/TutorialComicStrip");
		// The override is set before StartGame, so the level's first module comes from the
		// tutorial provider.
		GameEssientials.ModuleController.overrideRankAndIndexProvider = new TutorialModuleProvider();
		yield return Game.Instance.StartGame(MapLevelDatabase.levels[0]);
		yield return ViewManager.FadeOutVignetteCr();
		Tutorial tutorial = new GameObject("Tutorial").AddComponent<Tutorial>();
		GameEventManager.Instance.OnGameEvent += tutorial.HandleGameEvent;
		// Stops waiting when the tutorial reports Done, or when the session ends first, for
		// example because the player left the level.
		while (!tutorial.Done && Game.Instance.ActiveMapLevelSession != null)
			yield return null;
		// Unsubscribes before CleanUp, so the tutorial gets no events after it has cleaned up.
		GameEventManager.Instance.OnGameEvent -= tutorial.HandleGameEvent;
		tutorial.CleanUp();
		// After the tutorial hands over, the map only shows once the level itself has ended.
		while (Game.Instance.ActiveMapLevelSession != null)
			yield return null;
		MapMenu.Instance.Show();
	}

	// The tutorial module first (ModuleController's override), then the level's own modules.
	class TutorialModuleProvider : ModuleController.IRankAndIndexProvider
	{
		/// <summary>
		/// The provider is one-shot: HasMore is true only until GetNext has been called once, after
		/// which ModuleController falls back to the level's own modules.
		/// </summary>
		bool given;

		public bool HasMore()
		{
			return !given;
		}

		public ModuleController.RankAndIndex GetNext()
		{
			given = true;
			return Tutorial.GetStartTutorialModule();
		}
	}

	public void ShowDeveloperMenu()
	{
		Debug.Log("There is no developer menu in this build.");
	}

	public static int GetCurrentPlayerLevel()
	{
		// Starts at 1 and adds one for each completed level; with three levels complete, the
		// result is 4.
		int level = 1;
		foreach (MapLevel mapLevel in MapLevelDatabase.levels)
		{
			if (MapLevelDatabase.GetMapLevelState(mapLevel).missionComplete)
				level++;
		}
		return level;
	}

	public IEnumerator WaitRealtime(float seconds)
	{
		// Time.realtimeSinceStartup ignores Time.timeScale, so the wait lasts the same while the
		// game's time is slowed or stopped.
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
			yield return null;
	}

	// Fades the vignette over a fixed number of frames, so that long frames (while loading) do not skip the fade.
	public IEnumerator FadeVignetteFixedFrameCr(float alpha)
	{
		// Going from 0 to 1, frames 1 to 10 set 0.1, 0.2 and so on up to 1.0. The last frame
		// always lands exactly on alpha.
		float from = ViewManager.vignetteAlpha;
		for (int frame = 1; frame <= VIGNETTE_FADE_FRAMES; frame++)
		{
			ViewManager.vignetteAlpha = Mathf.Lerp(from, alpha, (float)frame / VIGNETTE_FADE_FRAMES);
			yield return null;
		}
	}

	// From one game straight into the next (the tutorial hands over to the game this way).
	public void GameToGame(Action started)
	{
		// The order matters: the game restarts, then the player begins, and only then is the
		// caller told.
		Game.Instance.RestartGame();
		Player.Instance.BeginPlaying();
		if (started != null)
			started();
	}

	public void ShowUINotificationSlideIn(string title, string text, string spriteName)
	{
		// The view's texts and icon are set before it is shown. The pool runs the fiber without
		// this method waiting for it to finish.
		UINotifyView view = (UINotifyView)View.Load("UI/UINotifyView", ViewManager);
		view.label.text = title;
		view.subtitle.text = text;
		view.spriteName = spriteName;
		FiberCtrl.Pool.Run(ViewManager.ShowModalOverlayCr(view));
	}

	public void ShowNotificationSlideIn(string title, string text, Texture2D icon)
	{
		MissionNotifyView view = (MissionNotifyView)View.Load("UI/MissionNotifyView", ViewManager);
		view.label.text = title;
		view.subtitle.text = text;
		view.iconTexture = icon;
		FiberCtrl.Pool.Run(ViewManager.ShowModalOverlayCr(view));
	}
}
