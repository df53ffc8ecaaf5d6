using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The in-game HUD. Its children (HUDMainObjective, GameHUDStars, HUDTikiClock, HUDDoubleJumpButton,
/// MultiplierIcon, HudBoostPanel) update themselves from the session and the player; GameHUD keeps the
/// score and height labels, the Ready-Go sign, the guiding and danger overlays, and shows the HUD views
/// (Resources/HUD/<view>) that game events call for.
/// </summary>
public class GameHUD : MonoBehaviour
{
	public UILabel scoreLabel;
	public UILabel heightLabel;
	public GameObject readySign;
	public GameObject goSign;
	public HUDTikiClock clock;
	public HudBoostPanel boostPanel;
	public HUDFinger FingerHelper;
	public GuidingOverlay guidingOverlay;
	public GameObject missionCompleteOverlay;
	public UILabel missionCompleteLabel;
	public UISprite dangerIndicator;		// template of the danger indicators, kept inactive

	public bool ReadyGoSignIsShowing { get; private set; }

	class Danger
	{
		public UISprite sprite;
		public float duration;
		public float time;
	}

	/// <summary>
	/// Ids come from lastDangerId, which is never reset, so this HUD never reuses one.
	/// </summary>
	Dictionary<int, Danger> dangers = new Dictionary<int, Danger>();
	int lastDangerId;
	bool hurryUpShown;

	void OnEnable()
	{
		// The HUD is reset before the session check, so it starts hidden even without a session.
		readySign.SetActiveRecursively(false);
		goSign.SetActiveRecursively(false);
		missionCompleteOverlay.SetActiveRecursively(false);
		dangerIndicator.gameObject.SetActiveRecursively(false);
		FingerHelper.gameObject.SetActiveRecursively(false);
		ShowGuidingOverlay(null);
		hurryUpShown = false;
		if (Game.Instance == null || Game.Instance.ActiveMapLevelSession == null)
			return;
		// The HUD subscribes only when a session is active; the unsubscribe in OnDisable is
		// harmless when this never ran.
		GameEventManager.Instance.OnGameEvent += HandleGameEvent;
		boostPanel.Initialize();
	}

	void OnDisable()
	{
		GameEventManager.Instance.OnGameEvent -= HandleGameEvent;
		foreach (Danger d in dangers.Values)
			Destroy(d.sprite.gameObject);
		dangers.Clear();
	}

	void Update()
	{
		MapLevelSession session = Game.Instance != null ? Game.Instance.ActiveMapLevelSession : null;
		if (session == null)
			return;
		scoreLabel.text = PointsSystem.FormatScore(session.BasePoints);
		heightLabel.text = Player.Instance.BestHeight + "m";

		// hurryUpShown shows HUDHurryUp once per enable instead of every frame after the time is
		// up.
		if (!hurryUpShown && session.TimeIsUp)
		{
			hurryUpShown = true;
			Show("HUD/HUDHurryUp", null);
		}

		foreach (Danger d in dangers.Values)
		{
			d.time += Time.deltaTime;
			// The indicator shrinks from 1.5 to 1 over duration and then stays at 1, as Lerp
			// clamps; halfway it is 1.25.
			d.sprite.transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 1f, d.time / d.duration);
		}
	}

	void HandleGameEvent(GameEvent e)
	{
		switch (e.type)
		{
		case GameEventType.StarStreakEnded:
			GameEvent combo = new GameEvent();
			combo.type = e.type;
			combo.amount = e.amount;
			combo.points = e.points;
			Show("HUD/HUDStarCombo", combo);
			break;
		case GameEventType.PowerupMagnet:
		case GameEventType.PowerupRocket:
		case GameEventType.PowerupDoubleStars:
		case GameEventType.PowerupAllBouncers:
		case GameEventType.PowerupDrifter:
			Show("HUD/HUDPowerUp", Pickup.GetPowerUpName(e.pickUpType));
			break;
		case GameEventType.DailyLetterCollected:
			Show("HUD/HUDDailyLetter", e.letterIndex);
			break;
		}
	}

	void Show(string viewPath, object param)
	{
		// Returns at once: the view runs in its own fiber and its result is ignored.
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr(viewPath, param));
	}

	/// <summary>The mission pop-up, then "Ready", "Go!".</summary>
	public IEnumerator IntroCr()
	{
		// True for the 2 s of Ready (1.5) and Go! (0.5); the mission pop-up is not waited for.
		ReadyGoSignIsShowing = true;
		Show(Game.Instance.ActiveMapLevelSession.MainEventType == GameEventType.BallCageOpened ? "HUD/HUDMissionFindCage" : "HUD/HUDMissionObjective", null);
		readySign.SetActiveRecursively(true);
		yield return FiberHelper.Wait(1.5f);
		readySign.SetActiveRecursively(false);
		goSign.SetActiveRecursively(true);
		yield return FiberHelper.Wait(0.5f);
		goSign.SetActiveRecursively(false);
		ReadyGoSignIsShowing = false;
	}

	/// <summary>Shows HUDMissionComplete running its Logic with the clock until it ends.</summary>
	public IEnumerator MissionCompleteCr()
	{
		HUDMissionComplete view = View.Load("HUD/HUDMissionComplete", Director.ViewManager) as HUDMissionComplete;
		new Fibers.Fiber(view.Logic(clock));
		yield return Director.ViewManager.ShowModalOverlayCr(view);
	}

	public void ShowGuidingOverlay(string text)
	{
		// null hides the overlay; the progress text is cleared on every call.
		guidingOverlay.gameObject.SetActiveRecursively(text != null);
		guidingOverlay.goalText.text = text;
		guidingOverlay.progressText.text = string.Empty;
	}

	public IEnumerator ShowMissionCompleteOverlay(string text)
	{
		missionCompleteLabel.text = text;
		missionCompleteOverlay.SetActiveRecursively(true);
		yield return FiberHelper.Wait(2f);
		missionCompleteOverlay.SetActiveRecursively(false);
	}

	#region Danger indicators

	public int ShowDangerIndicator(float duration)
	{
		return ShowDangerIndicator(duration, Color.red);
	}

	/// <summary>Shows a warning at the top of the screen; it shrinks to its size over duration.</summary>
	public int ShowDangerIndicator(float duration, Color color)
	{
		Danger d = new Danger();
		d.sprite = (UISprite)Instantiate(dangerIndicator);
		d.sprite.transform.parent = dangerIndicator.transform.parent;
		d.sprite.gameObject.SetActiveRecursively(true);
		d.sprite.color = color;
		// The floor keeps Update's time / duration from dividing by zero or a negative.
		d.duration = Mathf.Max(duration, 0.01f);
		// Pre-increment makes the first id 1.
		dangers[++lastDangerId] = d;
		return lastDangerId;
	}

	/// <summary>Puts the indicator above the danger at world position pos, at the top edge of the screen.</summary>
	public void UpdateDangerIndicator(int id, Vector3 pos)
	{
		Danger d;
		if (!dangers.TryGetValue(id, out d))
			return;
		Vector3 screen = GameEssientials.GameCamera.camera.WorldToScreenPoint(pos);
		// Screen y grows upward, and a danger above 90% of the height is held there: on a
		// 1000-pixel screen, 1400 gives 900.
		screen.y = Mathf.Min(screen.y, Screen.height * 0.9f);
		// camera here is the HUD's own Camera, so the point comes back in HUD world space.
		Vector3 p = camera.ScreenToWorldPoint(screen);
		d.sprite.transform.position = new Vector3(p.x, p.y, d.sprite.transform.position.z);
	}

	public void HideDangerIndicator(int id)
	{
		Danger d;
		if (!dangers.TryGetValue(id, out d))
			return;
		Destroy(d.sprite.gameObject);
		dangers.Remove(id);
	}

	#endregion
}

/// <summary>The tutorial's goal text and its progress, at the top of the HUD.</summary>
public class GuidingOverlay : MonoBehaviour
{
	public UILabel goalText;
	public UILabel progressText;
}
