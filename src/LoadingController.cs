/*
 * Runs the startup loading screen. Start picks the first-launch or story layout from
 * Persistence.InitialLaunch and then starts LoadAsync. LoadAsync steps through the Director and
 * Game creation coroutines and then loads the map menu, reporting each step to UpdateProgress,
 * which moves the splash, the bar and the story panels. When loading finishes, Director.GameLoaded
 * is told about the launch type. The button handlers share the startPressed flag, so only the
 * first accepted press hands control to the Director.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class LoadingController : MonoBehaviour
{
    public GameObject storyLoad, storyLoadReadyPlayWithFriends, storyLoadReadyStart, storyLoadLoading;
    public LoadingBar storyLoadLoadingBar;
    public GameObject firstTimeLoad;
    public LoadingBar firstTimeLoadLoadingBar;
    public GameObject tactileSplash;
    public Camera loadingCamera;

    public List<GameObject> storyLoadStories = new List<GameObject>();
    private Color clearColorStoryLoad = Color.black;
    /// <summary>
    /// Background colour used on first launch; Start assigns it to the loading camera before the
    /// first frame renders.
    /// </summary>
    private Color clearColorFirstTimeLoad = new Color(0.029411765f, 0.009615385f, 0.004385965f, 1f);
    /// <summary>
    /// Set by the first accepted button press so repeated taps cannot call GameLoaded more than
    /// once; PlayWithFriendsCr clears it again when login fails.
    /// </summary>
    private bool startPressed;


    void Awake()
    {
    }

    void Start()
    {
        loadingCamera.backgroundColor = Persistence.InitialLaunch ? clearColorFirstTimeLoad : clearColorStoryLoad;
        tactileSplash.transform.localPosition = 30 * Vector3.back;
        tactileSplash.SetActiveRecursively(false);
        // Exactly one of the two layouts is active, matching the branch UpdateProgress takes.
        storyLoad.SetActiveRecursively(!Persistence.InitialLaunch);
        firstTimeLoad.SetActiveRecursively(Persistence.InitialLaunch);
        storyLoadReadyStart.SetActiveRecursively(false);
        storyLoadReadyPlayWithFriends.SetActiveRecursively(false);
        foreach (GameObject story in storyLoadStories)
        {
            story.SetActiveRecursively(false);
        }
        StartCoroutine(LoadAsync());
    }

    IEnumerator LoadAsync()
    {
        Stopwatch totalLoadTime = Stopwatch.StartNew();

        UpdateProgress(0);
        yield return null;

        // calculate "steps" in the loading process
        int totalSteps = 1 // loading the MapMenu
                        + Game.CreateInstanceIfMissingYieldCount
                        + Director.CreateInstanceIfMissingYieldCount;

        int currStep = 0;
        IEnumerator i;
        
        // init director
        for (i = Director.CreateInstanceIfMissingCR(); i.MoveNext(); )
        {
            UpdateProgress((float)++currStep / totalSteps);
            yield return i.Current;
        }
        
        // init game
        for (i = Game.CreateInstanceIfMissingCR(SwStart, SwStop); i.MoveNext(); )
        {
            UpdateProgress((float)++currStep / totalSteps);
            yield return i.Current;
        }
        
        // create the map menu
        SwStart();
        Object mapMenuAsset = Resources.Load("MapMenu");
        SwStop("Map Menu loaded in");
        SwStart();
        // The instance is placed at x = 1000 and deactivated right away, so it stays out of view
        // until activated later.
        MapMenu mapMenu = ((GameObject)Instantiate(mapMenuAsset, new Vector3(1000.0f, 0.0f, 0.0f), Quaternion.identity)).GetComponent<MapMenu>();
        mapMenu.gameObject.SetActiveRecursively(false); // we'll activate it when we need it
        SwStop("Map Menu instantiated in");
        
        ++currStep;
        UpdateProgress((float)currStep / totalSteps);
        yield return null;

        totalLoadTime.Stop();

        if (Persistence.InitialLaunch)
        {
            // The flag is cleared before GameLoaded runs, so the first-launch layout is chosen
            // only once per install.
            Persistence.InitialLaunch = false;
            Director.Instance.GameLoaded(gameObject, true);
        }
        else
        {
            Director.Instance.GameLoaded(gameObject, false);
        }
    }

    void SwStart()
    {
    }

    void SwStop(string component)
    {
    }

    void PlayWithFriends(UIEvent uiEvent)
    {
        FiberCtrl.Pool.Run(PlayWithFriendsCr());
    }

    IEnumerator PlayWithFriendsCr()
    {
        if (startPressed)
        {
            yield break;
        }

        startPressed = true;

        yield return FacebookUtils.EnsureLoggedInAndUserRegistered();

        if (FacebookUtils.IsLoggedInAndUserRegistered)
        {
            Director.Instance.GameLoaded(gameObject);
        }
        else
        {
            startPressed = false;
        }
    }

    void MaybeLater(UIEvent e)
    {
        if (startPressed)
        {
            return;
        }

        startPressed = true;

        Director.Instance.GameLoaded(gameObject);
    }

    void StartPressed(UIEvent e)
    {
        if (startPressed)
        {
            return;
        }

        startPressed = true;

        Director.Instance.GameLoaded(gameObject);
    }

    void DeveloperMenuPressed(UIEvent e)
    {
        Director.Instance.ShowDeveloperMenu();
    }


    /// <summary>
    /// Keeps the splash visible up to 20% progress and maps the remaining 0.2–1.0 range onto the
    /// bar's 0–1. For example, with 5 total steps, step 2 gives 0.4, so the bar reads 0.25 and
    /// stories 0 and 1 are shown. InverseLerp clamps, so values below 0.2 give 0.
    /// </summary>
    void UpdateProgress(float progress)
    {
        if (Persistence.InitialLaunch)
        {
            tactileSplash.SetActiveRecursively(progress <= 0.2);
            firstTimeLoadLoadingBar.Progress = Mathf.InverseLerp(0.2f, 1.0f, progress);
        }
        else
        {
            tactileSplash.SetActiveRecursively(progress <= 0.2);
            float storyLoadLoadingBarProgress = Mathf.InverseLerp(0.2f, 1.0f, progress);
            storyLoadLoadingBar.Progress = storyLoadLoadingBarProgress;
            // Four entries are required. Story 0 is always shown because the clamped value is
            // never negative, while stories 2 and 3 use strict comparisons and appear only past
            // 50% and 75%.
            storyLoadStories[0].SetActiveRecursively(storyLoadLoadingBarProgress >= 0.0f);
            storyLoadStories[1].SetActiveRecursively(storyLoadLoadingBarProgress >= 0.25f);
            storyLoadStories[2].SetActiveRecursively(storyLoadLoadingBarProgress > 0.5f);
            storyLoadStories[3].SetActiveRecursively(storyLoadLoadingBarProgress > 0.75f);
        }
    }
}
