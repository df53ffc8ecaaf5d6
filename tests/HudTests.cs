/*
 * Checks HUD views during play: the mission objective, progress labels and the mission star, the
 * power-jump indicator and finger helper, combo and multiplier feedback, a bonus points label, and
 * sounds against the effects switch. It plays and finds active components through Levels.
 * Persistence switches set here are put back before each test ends.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class HudTests
{
	[Fact]
	public void TheObjectivePopsUpAtTheStartAndAHeightMissionHasNoFloatingCounts()
	{
		string output = Levels.Play("frames 200 tap 1 frames 30 tap ButtonPlay tilt 0.3 frames 300");
		// The objective's label line must follow directly after the view opens.
		Assert.Contains("view opened: HUDMissionObjective\n  HUDMissionObjective: Label=\"Climb 40 m\"", output);
		Assert.Contains("view closed: HUDMissionObjective", output);
		Assert.Null(Levels.Find<HUDMainObjectiveWorldNode>());
	}

	[Fact]
	public void TheObjectiveCountsUpWithFloatingLabelsAndTheMissionStarFills()
	{
		Levels.Play(Levels.One, Levels.Next, "frames 200");
		string progress = Game.Instance.ActiveMapLevelSession.MissionProgressString;
		// Level 2's mission counts to 25, and the objective and the mission star show the same
		// progress text as the session.
		Assert.EndsWith("/25", progress);
		Assert.Equal(progress, Levels.Find<HUDMainObjective>().progressLabel.text);
		GameHUDStars stars = Levels.Find<GameHUDStars>();
		Assert.Equal(progress, stars.MissionStar.progressLabel.text);
		HUDMainObjectiveWorldNode node = Levels.Find<HUDMainObjectiveWorldNode>();
		// The floating node shows a positive count and is visible.
		Assert.True(int.Parse(node.label.text) > 0);
		Assert.True(node.label.alpha > 0f);

		// no caller in the game: a star of the HUD lit by hand
		stars.ScoreStar.Activate();
		TestWorld.Frames(1);
		Assert.True(stars.ScoreStar.star.gameObject.activeSelf);
		Assert.Equal(1f, stars.ScoreStar.Progress);
	}

	[Fact]
	public void ThePowerJumpIndicatorLightsAfterALandingAndTheFingerShowsWhenToTap()
	{
		Levels.Play("frames 200 tap 1 frames 30 tap ButtonPlay frames 220");
		HUDDoubleJumpButton button = Levels.Find<HUDDoubleJumpButton>();
		// By 220 frames the ball has landed, so the indicator and finger helper are lit; a touch
		// uses the power jump and switches the indicator off.
		Assert.True(button.On_Pivot.activeSelf);
		Assert.True(GameEssientials.GameHUD.FingerHelper.gameObject.activeSelf);
		Engine.Touch(Vector2.zero);
		TestWorld.Frames(2);
		Assert.True(button.Off_Pivot.activeSelf);
		button.gameObject.SetActiveRecursively(false);
		button.gameObject.SetActiveRecursively(true);
		TestWorld.Frames(1);
		// Turning the button off and on again leaves it unlit, and the second touch fires no
		// second DoubleJump event.
		Assert.False(button.On_Pivot.activeSelf);
		Engine.Touch(Vector2.zero);
		TestWorld.Frames(2);
		Assert.Single(Levels.Events.FindAll(t => t == GameEventType.DoubleJump));

		// With the indicator disabled, the button stays hidden in the next play; the flag is then
		// reset for later tests.
		Persistence.DisablePowerJumpIndicator = true;
		Game.Instance.EndGame();
		Levels.Begin(1);
		Assert.False(button.gameObject.activeSelf);
		Persistence.DisablePowerJumpIndicator = false;
	}

	[Fact]
	public void CombosAndTheMultiplierShowTheScoreFeedback()
	{
		string output = Levels.Play(Levels.One, Levels.Next, "frames 250");
		Assert.Contains("HUDStarCombo: Title=\"Coin Combo!\"", output);
		Assert.Contains("HUDStarCombo: Title=\"Nice Combo!\"", output);
		Assert.Equal("X2", Levels.Find<MultiplierIcon>().multiplierLabel.text);
		// A combo of 40 gives a multiplier of 5.
		Assert.Equal(5, Player.GetComboMultiplier(40));

		// no caller in the game: a bonus label shown by hand fades in, rises and goes
		HUDBonusPointsLabel bonus = new GameObject("Bonus").AddComponent<HUDBonusPointsLabel>();
		bonus.pivot = bonus.transform;
		bonus.label = bonus.gameObject.AddComponent<UILabel>();
		// Linear 0 to 1 curves for fade, move and scale; 40 frames later the label has destroyed
		// itself.
		bonus.FadeCurve = bonus.MoveCurve = bonus.ScaleCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		bonus.Initialize("+200");
		Assert.Equal("+200", bonus.label.text);
		TestWorld.Frames(40);
		Assert.True(bonus == null);
	}

	[Fact]
	public void SoundsPlayUnlessSwitchedOff()
	{
		TestWorld.Fresh();
		Sound sound = new GameObject("Sound").AddComponent<Sound>();
		// With no clip added, Play returns null.
		Assert.Null(sound.Play());
		Sound.SoundData data = new Sound.SoundData();
		data.Clip = new AudioClip();
		data.Clip.length = 1f;
		sound.Sounds.Add(data);
		Assert.True(sound.Play(1.2f).isPlaying);
		AudioSource slow = sound.Play(0.5f);
		TestWorld.Frames(45);
		Assert.True(slow != null); // at half speed the 1 s clip plays for 2 s
		Persistence.DisableSoundEffects = true;
		// With effects switched off, Play still returns a source, but it is not playing.
		Assert.False(sound.Play().isPlaying);
		Persistence.DisableSoundEffects = false;
		// One day after the Unix epoch is 86400 seconds.
		Assert.Equal(86400.0, new System.DateTime(1970, 1, 2, 0, 0, 0, System.DateTimeKind.Utc).ToUtcEpoch());
	}
}
