using System.Collections;
using UnityEngine;

/// <summary>
/// The world map under the main menu. Its level dots and gates are Instantiators; a dot's button sends
/// LevelDotClicked here, which opens the level's start view, plays the level and shows its result.
/// </summary>
public class MapMenu : MonoBehaviour
{
	public static MapMenu Instance { get; private set; }

	public UIScrollableHorizontalPanelBase panel;
	public MapAvatar avatar;

	private bool levelFlowRunning;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		panel.MoveChildrenToScrollRoot();
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		Director.MOCKUP_numberOfTimesVisitedMenu++;
		MenuOverlayUpdated();
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("MenuBackground", MenuBackground.BackgroundType.Menu));
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("MainMenuView"));
	}

	// No launch gift is given in this build.
	public void CheckForLaunchGift()
	{
	}

	public void MenuOverlayUpdated()
	{
		Instantiator[] instantiators = GetComponentsInChildren<Instantiator>(true);
		foreach (Instantiator i in instantiators)
		{
			MapGate gate = i.GetInstance<MapGate>();
			if (gate != null)
				gate.UpdateUI(Director.UserSettingsManager.Keys);
		}
		foreach (Instantiator i in instantiators)
		{
			MapLevelDot dot = i.GetInstance<MapLevelDot>();
			if (dot != null)
				dot.UpdateUI();
		}
		avatar.UpdateMe();
	}

	MapLevelDot FindDot(int levelId)
	{
		foreach (Instantiator i in GetComponentsInChildren<Instantiator>(true))
		{
			MapLevelDot dot = i.GetInstance<MapLevelDot>();
			if (dot != null && dot.LevelId == levelId)
				return dot;
		}
		return null;
	}

	void LevelDotClicked(UIEvent e)
	{
		if (levelFlowRunning)
			return;
		FiberCtrl.Pool.Run(LevelFlow(e.sender.GetComponent<Instantiator>().GetInstance<MapLevelDot>()));
	}

	// Side-quest and rescue dots are played only with the stars they ask for.
	static bool IsPlayable(MapLevelDot dot)
	{
		MapLevelDotRescueGate rescue = dot as MapLevelDotRescueGate;
		MapLevelDotSideQuest side = dot as MapLevelDotSideQuest;
		return (rescue == null || rescue.IsPlayable()) && (side == null || side.IsPlayable());
	}

	// An unlocked gate shows its keys; it opens with 3.
	void GateClicked(UIEvent e)
	{
		MapGate gate = e.sender.transform.parent.GetComponent<Instantiator>().GetInstance<MapGate>();
		if (gate.GetIsUnlocked() && !gate.GetIsComplete())
			FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("MapGateInfoView", gate.NumKeys));
	}

	// Start view -> play -> result, until the player goes back to the map.
	IEnumerator LevelFlow(MapLevelDot dot)
	{
		levelFlowRunning = true;
		bool played = false;
		int boxes = 0;
		object result = null;
		while (dot != null && IsPlayable(dot))
		{
			yield return Director.ViewManager.ShowModalOverlayCr("UI/MapLevelStartNormalView", dot, delegate(object r) { result = r; });
			if (!(result is int) || (int)result != MapLevelStartNormalView.MR_PLAY)
				break;

			MapLevel level = dot.GetMapLevel();
			dot = null;
			played = true;
			do
			{
				Director.ViewManager.RemoveAllFromOverlayStack();
				gameObject.SetActiveRecursively(false);
				yield return Game.Instance.StartGame(level);
				yield return Director.ViewManager.FadeOutVignetteCr();
				while (Game.Instance.ActiveMapLevelSession != null)
					yield return null;
				boxes += Player.Instance.SessionData.mysteryBoxesCollected;
				if (!Game.Instance.LastMapLevelSession.IsMissionComplete)
					Director.UserSettingsManager.Lives--;

				gameObject.SetActiveRecursively(true);
				MenuOverlayUpdated();
				yield return Director.ViewManager.ShowModalOverlayCr("UI/MapLevelResultView", null, delegate(object r) { result = r; });
			}
			while (result is int && (int)result == MapLevelResultView.MR_RETRY && Director.UserSettingsManager.Lives > 0);

			if (result is int && (int)result == MapLevelResultView.MR_RETRY)
				dot = FindDot(level.id); // no lives left: the start view tells so
			else if (result is OutfitDatabase.OutfitPreset && Resources.Load("UI/UnlockOutfitView") != null)
				yield return Director.ViewManager.ShowModalOverlayCr("UI/UnlockOutfitView", ((OutfitDatabase.OutfitPreset)result).ID);
			else if (result is int && (int)result == MapLevelResultView.MR_NEXT)
				dot = FindDot(level.id + 1);
		}
		if (played)
			Show();
		if (boxes > 0)
		{
			while (!(Director.ViewManager.TopView is MainMenuView))
				yield return null;
			MysteryBoxCollectedView.boxesToDisplay = boxes;
			yield return Director.ViewManager.ShowModalOverlayCr("MysteryBoxCollectedView");
			MysteryBoxBeachMenu.MysteryBoxCollected(boxes);
		}
		levelFlowRunning = false;
	}
}
