/*
 * Game is a singleton that holds the gameplay objects and runs the lifecycle of a level session.
 * CreateInstanceIfMissingCR builds a "Game" object, then instantiates three prefabs from Resources
 * as inactive children, yielding between stages. StartGame swaps theme assets when the level's
 * theme differs, opens a MapLevelSession and activates the whole hierarchy. EndGame stores that
 * session in the level database, keeps it as the last session and hides everything again, so it
 * expects StartGame to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fibers;

public class Game : MonoBehaviour
{
    public GameEssientials gameEssentials;
    public GameHUD gameHUD;
    public Player player;
    public Transform backdrop;

    public static Game Instance { get; private set; }
    public List<BoostType> ActiveBoosts { get; private set; }

    public MapLevelSession ActiveMapLevelSession
        { get { return activeMapLevelSession; } }

    public MapLevelSession LastMapLevelSession
        { get { return lastMapLevelSession; } }

    private MenuBackground background;
    private Fiber backgroundFiber;	
	
	private MapLevelSession activeMapLevelSession;
    private MapLevelSession lastMapLevelSession;

    #region initialization
    /// <summary>
    /// Matches the three yield return null steps that CreateInstanceIfMissingCR takes when no
    /// Instance exists yet.
    /// </summary>
    public static int CreateInstanceIfMissingYieldCount = 3;
    public static void CreateInstanceIfMissing()
    {
        // Drains the coroutine without callbacks, so every load and instantiate happens within the
        // current frame.
        var e  = CreateInstanceIfMissingCR(null, null);
        while (e.MoveNext())
        {
            
        }
    }
    /// <summary>
    /// Returns at once if Instance is already set. Otherwise preStep runs before each of the six
    /// load or instantiate steps and postStep runs after each with a label. Either callback may be
    /// null.
    /// </summary>
    public static IEnumerator CreateInstanceIfMissingCR(Action preStep, Action<string> postStep)
    {
        if (Instance != null)
            yield break;

        var gameGo = new GameObject("Game");

        Game game = gameGo.AddComponent<Game>();
        // AddComponent runs Awake while the object is still active, so Instance and ActiveBoosts
        // are set before the object is deactivated.
        gameGo.active = false;

        yield return null;

        if (preStep != null) preStep();
        UnityEngine.Object gameEssientialsAsset = Resources.Load("GameEssientials");
        if (postStep != null) postStep("Game Essientials loaded in");
        if (preStep != null) preStep();
        GameEssientials gameEssentials = ((GameObject)GameObject.Instantiate(
            gameEssientialsAsset, Vector3.zero, Quaternion.identity)).
            GetComponent<GameEssientials>();
        // Children stay inactive until StartGame activates the whole Game hierarchy recursively.
        gameEssentials.gameObject.SetActiveRecursively(false);
        gameEssentials.transform.parent = game.transform;
        game.gameEssentials = gameEssentials;
        if (postStep != null) postStep("Game Essientials instantiated in");

        yield return null;

        if (preStep != null) preStep();
        UnityEngine.Object gameHUDAsset = Resources.Load("GameHUD");
        if (postStep != null) postStep("Game HUD loaded in");
        if (preStep != null) preStep();
        GameHUD gameHUD = ((GameObject)GameObject.Instantiate(
            gameHUDAsset, new Vector3(50f, 0f, 0f), Quaternion.identity)).
            GetComponent<GameHUD>();
        gameHUD.gameObject.SetActiveRecursively(false);
        gameHUD.transform.parent = game.transform;
        game.gameHUD = gameHUD;
        if (postStep != null) postStep("Game HUD instantiated in");

        yield return null;

        if (preStep != null) preStep();
        UnityEngine.Object playerAsset = Resources.Load("PlayerBall");
        if (postStep != null) postStep("Player Ball loaded in");
        if (preStep != null) preStep();
        Player player = ((GameObject)GameObject.Instantiate(
            playerAsset, Vector3.zero, Quaternion.identity)).
            GetComponent<Player>();
        player.gameObject.SetActiveRecursively(false);
        player.transform.parent = game.transform;
        game.player = player;
        if (postStep != null) postStep("Player Ball instantiated in");
    }
    #endregion

    void Awake()
    {
        // Only the first Game becomes Instance and gets an ActiveBoosts list. Later copies stay as
        // they are, and their ActiveBoosts stays null.
        if (Instance == null)
        {
            Instance = this;
            ActiveBoosts = new List<BoostType>();
        }
        else if (Instance != this)
        {
        }
    }

	#region start game

    public IEnumerator StartGame(MapLevel levelToPlay)
	{
		// In Unity, -1 means the screen never sleeps; EndGame sets -2 to hand control back to the
		// system setting.
		Screen.sleepTimeout = -1;
        GameEssientials.Instance.CreateSubObjectsIfNeeded();

        string theme = Director.MapLevelDatabase.GetThemeByLevel(levelToPlay);
        // On a theme change, the current theme's caches are unloaded and the code waits for
        // UnloadUnusedAssets and GC before anything loads. This means the old and new theme assets
        // are not held at the same time. The loading view covers the swap between the two fades.
        if (theme != ThemeManager.ActiveTheme)
        {
            View loadingView = View.Load(theme + "LoadingView",
                Director.ViewManager);
            loadingView.transform.position = new Vector3(-100f, -100f, -100f);
            NGUITools.SetLayer(loadingView.gameObject, 31);
            UICamera.FadeAmount = 1f;
            yield return Director.Instance.FadeVignetteFixedFrameCr(0f);
            Director.ModuleCache.DespawnAllModules();
            Director.ModuleCache.UnloadCliffs();
            GameEssientials.GameCamera.UnloadBackdrops();
            Director.GameElementCache.UnloadGameElements();
            Director.FoliageCache.Unload();
            yield return null;
            AsyncOperation op = Resources.UnloadUnusedAssets();
            while (!op.isDone)
            {
                yield return null;
            }
            GC.Collect();
            ThemeManager.SetActiveTheme(theme);
            Director.ModuleCache.LoadCliffs();
            GameEssientials.GameCamera.LoadBackdrops();
            Director.GameElementCache.LoadGameElements();
            Director.FoliageCache.Load();
            UICamera.FadeAmount = 0f;
            yield return Director.Instance.FadeVignetteFixedFrameCr(1f);
            UnityEngine.Object.Destroy(loadingView.gameObject);
        }

        GameEssientials.FoliageController.GameStarted();
        Director.Instance.CanMissionsGiveXpInstantly = false;
        // The session is created before activation, so components enabled by the next line already
        // see ActiveMapLevelSession.
        activeMapLevelSession = new MapLevelSession(levelToPlay);
		gameObject.SetActiveRecursively(true);
        player.character.ApplyCustomizationFromUserSettings();
		Director.AchievementManager.SessionStarted();
        Player.Instance.BeginPlaying();
	}
    #endregion

    public void HandleBoosts()
    {
        if (activeMapLevelSession != null)
        {
            // With the ExtraTime boost the freeze is 15, otherwise 0, so each call overwrites any
            // earlier value.
            activeMapLevelSession.SetTimeFreeze(ActiveBoosts.Contains(BoostType.ExtraTime) ? 15 : 0);
        }
    }

    #region end game
    public static bool IsPlayingInLevel()
    {
        // The checks short-circuit left to right, so Instance and Player.Instance are tested for
        // null before their members are read.
        return
            Instance != null &&
            Instance.ActiveMapLevelSession != null
            && Instance.gameHUD.gameObject.active
            && Player.Instance != null
            && !Player.Instance.IsInIntro
            && !Player.Instance.IsDead;
    }

    public void EndGame()
	{
        // Boosts last for one game only, so they must be added again before the next HandleBoosts.
        ActiveBoosts.Clear();
		Director.Instance.CanMissionsGiveXpInstantly = true;
        // The database is updated before the session is deactivated, and the session stays
        // readable through LastMapLevelSession.
        Director.MapLevelDatabase.UpdateStateWithSession(activeMapLevelSession);
        lastMapLevelSession = activeMapLevelSession;
		activeMapLevelSession.Deactivate();

		activeMapLevelSession = null;

		gameObject.SetActiveRecursively(false);

        Director.ViewManager.RemoveAllFromOverlayStack();

		if (backgroundFiber != null)
		{
			backgroundFiber.Terminate();
		}

        Screen.sleepTimeout = -2;
    }
    #endregion

	public void RestartGame()
	{
		// Turning the hierarchy off and on again re-fires enable and disable on its components.
		// The active session itself is not replaced.
		gameObject.SetActiveRecursively(false);
		gameObject.SetActiveRecursively(true);
	}
}
