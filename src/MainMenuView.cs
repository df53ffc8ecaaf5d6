/*
 * Main menu view that refreshes the ball's customization, the total star count and two badges
 * whenever it awakes, is enabled, is about to appear or is about to become the top view. It also
 * refreshes when badge state changes. Buttons open modal overlays through the view manager, and
 * Escape on the top view runs a more-apps then quit-confirmation flow.
 */
using System.Collections;

using UnityEngine;

/// <summary>
/// Main menu overlay shown over the map.
/// </summary>
public class MainMenuView : View {
	public Character Ball;
	public Instantiator badgeForInbox;
	public Instantiator badgeForShop;
	
	public UILabel starCounter;
	
	public delegate void PlayButtonClickedEvent();
	
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake() {
		// UpdateUI returns at once outside play mode, so this is harmless in the editor.
		UpdateUI();
	}
	
	void ViewWillAppear() {
		UpdateUI();
	}

	void ViewAppear() {
		MapMenu.Instance.CheckForLaunchGift();
	}

	void ViewWillBeTop() {
		UpdateUI();
		// Refreshes first so the map menu sees up-to-date overlay contents.
		MapMenu.Instance.MenuOverlayUpdated();
	}

	public void UpdateUI() {
		if (!Application.isPlaying) { return; }
		Ball.ApplyCustomizationFromUserSettings();
		starCounter.text = Director.MapLevelDatabase.GetTotalStars().ToString();
		UpdateWatchVideoAndEarnDiamondsBadge();
		UpdateInboxBadge();
	}
	
	public override void OnEnable() {
		base.OnEnable();
		// Subscribes only when Director exists. OnDisable guards the same way, so subscribe and
		// unsubscribe stay paired.
		if (Director.Instance != null) {
			Director.BadgeManager.BadgeStateChanged += BadgeStateChanged; 
		}

		UpdateUI();
	}
	
	void OnDisable() {
		if (Director.Instance != null) {
			Director.BadgeManager.BadgeStateChanged -= BadgeStateChanged; 
		}
	}
	
	void Update() {
		// Escape is ignored while another view is on top of this menu.
		if (Input.GetKeyDown(KeyCode.Escape) && Director.ViewManager.TopView == this) {
			FiberCtrl.Pool.Run(ReallyQuit());
		}
	}

	IEnumerator ReallyQuit() {
		// Shows a loading box, shows more apps, closes the box, then asks for confirmation.
		View progressView = View.Load("UI/ProgressBoxView", Language.Get("LOADING_MORE_GAMES"), Director.ViewManager);
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr(progressView));
		// Waits one frame after starting the overlay fiber before calling ShowMoreApps.
		yield return null;
		yield return Director.AdProviderManager.ShowMoreApps((didShowCb) => { });
		yield return progressView.EndModalWait(0);
		// Only a modal result of 0 quits. Any other result, including the initial -1 if the
		// callback never runs, leaves the game running.
		int modalResult = -1;
		yield return Director.ViewManager.ShowModalOverlayCr("UI/MessageBoxView", new MessageBoxParams(Language.Get("TITLE_QUIT_GAME", "Default"),  Language.Get("DESCR_QUIT_GAME", "Default"),  Language.Get("BTN_QUIT", "Default"),  Language.Get("CANCEL", "Default")), delegate(object mr) { modalResult = (int)mr; });
		if (modalResult == 0){
			Application.Quit();
		}
	}
	
	void BadgeStateChanged(string badge, int amount) {
		// Badge names other than these two are ignored.
		if (badge == BadgeManager.WATCH_VIDEO_GET_DIAMONDS_BADGE) {
			UpdateWatchVideoAndEarnDiamondsBadge();
		} else if (badge == BadgeManager.INBOX_MESSAGES_BADGE) {
			UpdateInboxBadge();
		}
	}
	
	void UpdateWatchVideoAndEarnDiamondsBadge() {
		// The badge shows whenever its amount is above 0, and is set to this view's layer.
		var createBadge = Director.BadgeManager.GetBadgeAmount(BadgeManager.WATCH_VIDEO_GET_DIAMONDS_BADGE) > 0;
		badgeForShop.gameObject.SetActiveRecursively(createBadge);
		NGUITools.SetLayer(badgeForShop.gameObject, this.gameObject.layer);
	}
	
	void UpdateInboxBadge() {
		var createBadge = Director.BadgeManager.GetBadgeAmount(BadgeManager.INBOX_MESSAGES_BADGE) > 0;
		badgeForInbox.gameObject.SetActiveRecursively(createBadge);
		NGUITools.SetLayer(badgeForInbox.gameObject, this.gameObject.layer);
	}

	void WeeklyTournamentButtonClicked(UIEvent e) {
		new Fibers.Fiber(Director.ViewManager.ShowModalOverlayCr("UI/WeeklyView"));
	}

	void WeeklyHuntButtonClicked(UIEvent e) {
		new Fibers.Fiber(Director.ViewManager.ShowModalOverlayCr("UI/WeeklyHuntView"));
	}

	void SettingsButtonClicked(UIEvent e){
		new Fibers.Fiber(Director.ViewManager.ShowModalOverlayCr("UI/SettingsView"));
	}

	void InboxButtonClicked(UIEvent e) {
		Analytics.LogButtonTapped("InboxButton");
		new Fibers.Fiber(Director.ViewManager.ShowModalOverlayCr("UI/InboxView"));
	}

	void MissionsButtonClicked(UIEvent e) {
		new Fibers.Fiber(Director.ViewManager.ShowModalOverlayCr("UI/ChallengesView", false, null));
	}

	void MoreGamesButtonClicked(UIEvent e) {
		FiberCtrl.Pool.Run(ShowMoreGames());
	}

	IEnumerator ShowMoreGames() {
		View progressView = View.Load("UI/ProgressBoxView", Language.Get("LOADING_MORE_GAMES"), Director.ViewManager);
		FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr(progressView));
		yield return null;
		bool didShow = false;
		yield return Director.AdProviderManager.ShowMoreApps((didShowCb) => { didShow = didShowCb; });
		yield return progressView.EndModalWait(0);
		// Shows the not-available message only when the ad provider reported that nothing was
		// shown.
		if (!didShow) {
			yield return Director.ViewManager.ShowModalOverlayCr("UI/MessageBoxView", new MessageBoxParams(Language.Get("TITLE_MORE_GAMES_NOT_AVAILABLE"), Language.Get("DESC_MORE_GAMES_NOT_AVAILABLE"), null, null), null);
		}
	}

	void DailyButtonClicked(UIEvent e){
		new Fibers.Fiber(Director.ViewManager.ShowModalOverlayCr("UI/DailyChallengeView"));
	}

	public void CostumesButtonClicked(UIEvent e){
		Analytics.LogButtonTapped("AirheadsButton");
		// When the outfits view closes, replays the ball's stroke animation and refreshes the UI
		// so the chosen outfit is applied.
		new Fibers.Fiber(Director.ViewManager.ShowModalOverlayCr("OutfitsView", ViewManager.TransitionMode.Scale, delegate(object modalResult) {
			Ball.PlayStopStrokeAnimation();
			UpdateUI();
		}));
	}

	void ShopButtonClicked(UIEvent e){
		Analytics.LogButtonTapped("ShopButton");
		new Fibers.Fiber(Director.ViewManager.ShowModalOverlayCr("UI/ShopView"));
	}

	IEnumerator NoMoreLives() {
		yield return Director.ViewManager.ShowModalOverlayCr("NoLivesLeftView", ViewManager.TransitionMode.Scale, null);
	}
	
	IEnumerator ZigzagUp(Transform trans, float start, float stop, float duration){
		float time = 0f;
		// Vertical speed per second. For example, start 0, stop 2 and duration 1 give 2 units per
		// second.
		float moveAmount = (stop - start) / duration;
		Vector3 initPos = trans.position;
		while(time < duration){
			time += Director.Instance.DeltaRealTime;
			Vector3 newPos = trans.position;
			newPos.y += moveAmount * Director.Instance.DeltaRealTime;
			// Horizontal sway is 0.1 * sin(1.5π · time / duration) around the starting x. At the
			// end it reaches sin(1.5π) = -1, leaving the transform 0.1 left of where it began.
			newPos.x = initPos.x + (0.1f * Mathf.Sin(Mathf.PI * 1.5f * time / duration));
			trans.position = newPos;
			yield return null;
		}
	}
}
