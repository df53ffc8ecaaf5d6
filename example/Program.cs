using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using StandIn;

/// <summary>
/// The start: does the Unity player's part. It builds the first scene (the object holding
/// LoadingController and the blank children its fields name), runs frames, passes the device input
/// given on the command line, and prints what a player would see change.
/// Input: frames N | until NAME | tap NAME | tap NAME@TEXT (the NAME in the row of a label showing TEXT) |
/// drag NAME DX DY | touch | tilt X | key KEYCODE
/// </summary>
public static class Program
{
	const float FrameTime = 1f / 30f;
	const int UntilLimit = 9000;

	static readonly Dictionary<View, string> shownViews = new Dictionary<View, string>();
	static string lastTopText = "";
	static string lastProgress = "";
	static string lastHud = "";
	static string lastMap = "";
	static string lastGuide = "";
	static string lastAnimation = "";
	static LoadingBar[] loadingBars;

	public static int Main(string[] args)
	{
		CreateLoadingScene();
		if (args.Length == 0)
			args = new string[] { "frames", "300" };
		for (int i = 0; i < args.Length; i++)
		{
			string command = args[i];
			string arg = i + 1 < args.Length ? args[i + 1] : "";
			switch (command)
			{
			case "frames":
				Frames(int.Parse(arg), null);
				i++;
				break;
			case "until":
				Frames(UntilLimit, arg);
				i++;
				break;
			case "tap":
				Console.WriteLine(Tap(arg) ? "> tap " + arg : "> tap " + arg + ": nothing there to tap");
				Frames(1, null);
				i++;
				break;
			case "drag":
				Console.WriteLine(Drag(arg, float.Parse(args[i + 2], CultureInfo.InvariantCulture), float.Parse(args[i + 3], CultureInfo.InvariantCulture))
					? "> drag " + arg : "> drag " + arg + ": nothing there to drag");
				i += 3;
				break;
			case "touch":
				Console.WriteLine("> touch");
				Engine.Touch(new Vector2(Screen.width / 2, Screen.height / 2));
				Frames(2, null);
				break;
			case "tilt":
				Console.WriteLine("> tilt " + arg);
				Engine.Acceleration = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0f, 0f);
				i++;
				break;
			case "key":
				Console.WriteLine("> key " + arg);
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
				Frames(2, null);
				i++;
				break;
			default:
				Console.WriteLine("unknown input: " + command);
				return 1;
			}
			if (Engine.QuitRequested)
			{
				Console.WriteLine("the game quit");
				break;
			}
		}
		return 0;
	}

	// The first scene: LoadingController and the blank objects its fields name.
	static void CreateLoadingScene()
	{
		shownViews.Clear();
		lastTopText = lastProgress = lastHud = lastMap = "";
		lastGuide = lastAnimation = "";
		GameEventManager.Instance.OnGameEvent -= ReportEvent;
		GameEventManager.Instance.OnGameEvent += ReportEvent;
		GameObject root = new GameObject("LoadingController");
		LoadingController loading = root.AddComponent<LoadingController>();
		loading.storyLoad = Child(root, "storyLoad");
		loading.storyLoadReadyPlayWithFriends = Child(loading.storyLoad, "storyLoadReadyPlayWithFriends");
		loading.storyLoadReadyStart = Child(loading.storyLoad, "storyLoadReadyStart");
		loading.storyLoadLoading = Child(loading.storyLoad, "storyLoadLoading");
		loading.storyLoadLoadingBar = Bar(loading.storyLoadLoading, "storyLoadLoadingBar");
		for (int i = 0; i < 4; i++)
			loading.storyLoadStories.Add(Child(loading.storyLoad, "story" + (i + 1)));
		loading.firstTimeLoad = Child(root, "firstTimeLoad");
		loading.firstTimeLoadLoadingBar = Bar(loading.firstTimeLoad, "firstTimeLoadLoadingBar");
		loading.tactileSplash = Child(root, "tactileSplash");
		loading.loadingCamera = Child(root, "loadingCamera").AddComponent<Camera>();
		loadingBars = new LoadingBar[] { loading.firstTimeLoadLoadingBar, loading.storyLoadLoadingBar };
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static LoadingBar Bar(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		LoadingBar bar = go.AddComponent<LoadingBar>();
		bar.fill = go.AddComponent<UIFilledSprite>();
		return bar;
	}

	// tap NAME@TEXT: the NAME in the row of a label showing TEXT (the nearest object above the label that
	// holds a NAME, shown or not); nothing when that one is hidden or disabled.
	static bool Tap(string name)
	{
		int at = name.IndexOf('@');
		if (at < 0)
			return UITap.TapNamed(name);
		string buttonName = name.Substring(0, at);
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
		{
			if (!label.enabled || !label.text.Contains(name.Substring(at + 1)))
				continue;
			for (Transform t = label.transform; t != null; t = t.parent)
			{
				Transform button = Array.Find(t.GetComponentsInChildren<Transform>(true), delegate(Transform c) { return c.name == buttonName; });
				if (button == null)
					continue;
				if (!button.gameObject.activeInHierarchy || button.collider == null || !button.collider.enabled)
					break;
				UITap.Tap(button.gameObject);
				return true;
			}
		}
		return false;
	}

	// A touch on the named object moves by (dx, dy) screen pixels over two seconds (long enough to stroke the ball), then lets go.
	static bool Drag(string name, float dx, float dy)
	{
		GameObject[] found = Engine.FindActive(name);
		if (found.Length == 0)
			return false;
		GameObject go = found[found.Length - 1];
		UITap.Press(go);
		for (int f = 0; f < 60; f++)
		{
			UITap.Drag(go, new Vector2(dx, dy) / 60f);
			Frames(1, null);
		}
		UITap.Release(go);
		return true;
	}

	// Runs frames (until an active object of that name shows, if a name is given), printing changes.
	static void Frames(int count, string untilName)
	{
		for (int i = 0; i < count; i++)
		{
			if (untilName != null && Engine.FindActive(untilName).Length > 0)
				return;
			Engine.Step(FrameTime);
			Report();
			if (Engine.QuitRequested)
				return;
		}
		if (untilName != null)
			Console.WriteLine("(" + untilName + " did not show)");
	}

	static void Report()
	{
		ReportLoading();
		ReportViews();
		ReportTopView();
		ReportMap();
		ReportPlay();
		ReportGuide();
		ReportCharacter();
	}

	static void ReportLoading()
	{
		foreach (LoadingBar bar in loadingBars)
		{
			if (bar == null || !bar.gameObject.activeInHierarchy)
				continue;
			string progress = "loading " + Mathf.RoundToInt(bar.Progress * 100f) + "%";
			if (progress != lastProgress)
				Console.WriteLine(progress);
			lastProgress = progress;
		}
	}

	static void ReportViews()
	{
		List<View> open = new List<View>();
		foreach (GameObject go in Engine.Objects)
		{
			View view = go.GetComponent<View>();
			if (view != null && go.activeInHierarchy)
				open.Add(view);
		}
		foreach (View view in new List<View>(shownViews.Keys))
		{
			if (view == null || !open.Contains(view))
			{
				Console.WriteLine("view closed: " + shownViews[view]);
				shownViews.Remove(view);
			}
		}
		foreach (View view in open)
		{
			if (!shownViews.ContainsKey(view))
			{
				shownViews[view] = view.name;
				Console.WriteLine("view opened: " + view.name);
			}
		}
	}

	static void ReportTopView()
	{
		if (Director.Instance == null || Director.ViewManager == null || Director.ViewManager.TopView == null)
			return;
		View top = Director.ViewManager.TopView;
		List<string> texts = new List<string>();
		foreach (UILabel label in top.GetComponentsInChildren<UILabel>())
		{
			if (label.enabled && !string.IsNullOrEmpty(label.text))
				texts.Add(label.name + "=\"" + label.text.Replace("\n", " ") + "\"");
		}
		string line = "  " + top.name + ": " + string.Join(", ", texts.ToArray());
		if (line != lastTopText)
			Console.WriteLine(line);
		lastTopText = line;
	}

	// The map's level dots, when the map shows: unlocked or locked, and the stars won.
	static void ReportMap()
	{
		if (MapMenu.Instance == null || !MapMenu.Instance.gameObject.activeInHierarchy)
			return;
		List<string> dots = new List<string>();
		foreach (MapLevelDot dot in MapMenu.Instance.GetComponentsInChildren<MapLevelDot>())
		{
			MapLevel level = dot.GetMapLevel();
			if (level == null)
				continue;
			MapLevel.PersistableState state = dot.GetMapLevelState();
			string text = dot.Instantiator.name + (dot.GetIsUnlocked() ? "" : " locked");
			if (state.missionComplete)
				text += " " + level.GetStarsFromScore(state.bestScore) + " stars";
			dots.Add(text);
		}
		foreach (MapGate gate in MapMenu.Instance.GetComponentsInChildren<MapGate>())
			dots.Add("gate " + gate.Instantiator.name + (gate.GetIsUnlocked() ? "" : " locked") + " " + gate.NumKeys + "/3 keys");
		string line = "map: " + string.Join(" | ", dots.ToArray());
		if (line != lastMap)
			Console.WriteLine(line);
		lastMap = line;
	}

	// What the HUD shows during play, and the result when a level ends.
	static void ReportPlay()
	{
		if (Game.Instance == null)
			return;
		MapLevelSession session = Game.Instance.ActiveMapLevelSession;
		if (session != null && Player.Instance != null)
		{
			string hud = "play: height " + Player.Instance.BestHeight + "m, score " + session.FullPoints
				+ ", mission " + session.MissionProgressString
				+ (session.IsTimerAvailable ? ", time left " + Mathf.CeilToInt(session.TimeLeft) + "s" : "")
				+ (Player.Instance.IsDead ? ", ball down" : "");
			if (Engine.FindActive("DangerIndicator(Clone)").Length > 0)
				hud += ", danger above";
			if (hud != lastHud && Time.frameCount % 15 == 0)
			{
				Console.WriteLine(hud);
				lastHud = hud;
			}
		}
		else if (session == null && lastHud != "" && Game.Instance.LastMapLevelSession != null)
		{
			MapLevelSession last = Game.Instance.LastMapLevelSession;
			Console.WriteLine("result: level " + last.Level.id + (last.IsMissionComplete ? " complete" : " failed")
				+ ", score " + last.FullPoints + ", stars " + (last.IsMissionComplete ? last.Level.GetStarsFromScore(last.FullPoints) : 0)
				+ ", coins " + Director.UserSettingsManager.Coins);
			lastHud = "";
		}
	}

	// The HUD's guiding overlay (the tutorial's goal and progress), while it shows.
	static void ReportGuide()
	{
		if (Game.Instance == null || Game.Instance.gameHUD == null)
			return;
		GuidingOverlay guide = Game.Instance.gameHUD.guidingOverlay;
		string line = guide.gameObject.activeInHierarchy ? "guide: " + guide.goalText.text + " " + guide.progressText.text : "";
		if (line != lastGuide && line != "")
			Console.WriteLine(line);
		lastGuide = line;
	}

	// The animation of the character a player can poke or stroke (the main menu's ball), when it changes.
	static void ReportCharacter()
	{
		string line = "";
		foreach (CharacterInteractor interactor in UnityEngine.Object.FindObjectsOfType(typeof(CharacterInteractor)))
		{
			foreach (AnimationState state in interactor.character.anim)
			{
				if (interactor.character.anim.IsPlaying(state.name))
					line = "character: " + state.name;
			}
		}
		if (line != lastAnimation && line != "")
			Console.WriteLine(line);
		lastAnimation = line;
	}

	// What happens in play that a player sees but the HUD does not count: a tiki smacked, a key, a feather, a power-up...
	static void ReportEvent(GameEvent e)
	{
		if (Game.Instance == null || Game.Instance.ActiveMapLevelSession == null)
			return;
		switch (e.type)
		{
		case GameEventType.HeightIncreased:
		case GameEventType.ScoreIncreased:
		case GameEventType.SecondsPlayed:
		case GameEventType.StarCollected:
		case GameEventType.LandOnPlatform:
		case GameEventType.StarStreakEnded:
		case GameEventType.ButtonClicked:
			return;
		}
		Console.WriteLine("event: " + e.type + (e.type == GameEventType.PlayerDied ? " (" + Player.Instance.SessionData.endReason + ")" : ""));
	}
}
