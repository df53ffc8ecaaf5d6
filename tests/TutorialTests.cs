/*
 * Covers the first-launch story and tutorial, the alternate tutorial driven by game events, and
 * level 1's hints and moving platform. TestWorld.FirstLaunch starts with no prefs, so the comic
 * story and the tutorial run; Fresh marks the tutorial seen, so the game opens on the map.
 * HasSeenTutorial decides whether a later launch shows the tutorial strip. The alternate tutorial
 * is hooked to GameEventManager by hand and takes the goals placed under its object as its steps.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void TheFirstLaunchTellsTheStoryThenTheTutorialGuidesToTheBoxAndHandsOverToLevel1()
	{
		TestWorld.FirstLaunch();
		// The input passes the story, tilts through the tutorial level, collects coins and the
		// box, and ends on the main menu.
		string output = TestWorld.Run("frames", "200", "tap", "Dismiss", "frames", "30", "tap", "Dismiss", "frames", "60", "tap", "Next",
			"frames", "400", "tilt", "0.5", "frames", "100", "tilt", "0", "frames", "30", "tap", "BackCollider", "frames", "200",
			"tap", "BackCollider", "frames", "60", "tilt", "0.3", "until", "MainMenuView");
		Assert.Contains("ComicView: Text=\"Mo flies the cargo plane over the islands.\"", output);
		Assert.Contains("Text=\"Bounce up and find the lost cargo!\"", output);
		Assert.Contains("view closed: ComicView", output);
		Assert.Contains("TutorialComicStrip: Text=\"Tilt to steer the ball.\", Text=\"Tap just as you land to jump higher.\"", output);
		Assert.Contains("guide: Collect 20 Tiki coins. 19/20", output);
		Assert.Contains("guide: Find a Mystery Box", output);
		Assert.Contains("view closed: MysteryBoxView", output);
		Assert.Contains("result: level 1 complete", output);
		Assert.Contains("view opened: MainMenuView", output);
		Assert.True(Persistence.HasSeenTutorial);
		Assert.Empty(Engine.FindActive("Tutorial"));
		// Coins are checked as a lower bound, the starting 500 plus at least 250 earned during the
		// tutorial.
		Assert.True(Director.UserSettingsManager.Coins >= 500 + 250);

		TestWorld.Restart();
		output = TestWorld.Boot();
		Assert.DoesNotContain("Comic", output);
		Assert.Contains("view opened: MainMenuView", output);
	}

	[Fact]
	public void ATutorialLostToAFallStaysUnseenSoTheNextLaunchRunsItAgainWithoutTheStory()
	{
		// the first part, dismissed while it shows, fades out in its own colours
		TestWorld.FirstLaunch();
		// Dismissing at frame 12, while the first story part shows, fades its labels with their
		// colours still white.
		TestWorld.Run("frames", "12", "tap", "Dismiss", "frames", "2");
		foreach (UILabel label in ((ComicView)Director.ViewManager.TopView).storyParts[0].GetComponentsInChildren<UILabel>())
			Assert.Equal(Color.white, new Color(label.color.r, label.color.g, label.color.b));

		TestWorld.FirstLaunch();
		// Tilting fully left loses the tutorial level to a fall.
		string output = TestWorld.Run("frames", "12", "tap", "Dismiss", "frames", "2", "tap", "Dismiss", "frames", "30", "tap", "Dismiss",
			"frames", "30", "tap", "Next", "tilt", "-1", "until", "MainMenuView");
		Assert.Contains("view closed: ComicView", output);
		Assert.Contains("result: level 1 failed", output);
		Assert.False(Persistence.HasSeenTutorial);
		Assert.Empty(Engine.FindActive("Tutorial"));

		TestWorld.Restart();
		// Sixty frames into the next launch, the tutorial strip opens with no story and no main
		// menu.
		output = TestWorld.Run("frames", "60");
		Assert.DoesNotContain("ComicView", output);
		Assert.Contains("view opened: TutorialComicStrip", output);
		Assert.DoesNotContain("MainMenuView", output);
	}

	[Fact]
	public void TheAlternateTutorialGuidesThroughTheGoalsUnderItMarksTheTutorialSeenAndADeathEndsIt()
	{
		TestWorld.Fresh();
		TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonPlay", "frames", "30");
		// The flag is cleared so that the alternate tutorial's completion can be seen setting it
		// again.
		PlayerPrefs.SetInt("HasSeenTutorial", 0);
		TutorialAlternate tutorial = new GameObject("TutorialAlternate").AddComponent<TutorialAlternate>();
		GameEventManager.Instance.OnGameEvent += tutorial.HandleGameEvent;
		TestWorld.Frames(30);
		Assert.False(Persistence.HasSeenTutorial);
		TestWorld.Frames(40);
		// The flag is still unset after 30 frames and set by 70.
		Assert.True(Persistence.HasSeenTutorial);
		Assert.True(tutorial.Done);

		// goals under the tutorial's object are its steps, lowest first
		GameObject steps = new GameObject("TutorialAlternate");
		steps.active = false;
		// The goal at 900 is added first, yet the one at 0 is shown, as steps run lowest first.
		foreach (float y in new[] { 900f, 0f })
		{
			TutorialGoal goal = new GameObject("Goal").AddComponent<TutorialGoal>();
			goal.goalText = "Goal at " + y;
			goal.transform.parent = steps.transform;
			goal.transform.position = new Vector3(0f, y, 0f);
		}
		steps.AddComponent<TutorialAlternate>();
		steps.active = true;
		TestWorld.Frames(70);
		Assert.Equal("Goal at 0", Game.Instance.gameHUD.guidingOverlay.goalText.text);
		Assert.False(steps.GetComponent<TutorialAlternate>().Done);
		steps.GetComponent<TutorialAlternate>().CleanUp();

		tutorial = new GameObject("TutorialAlternate").AddComponent<TutorialAlternate>();
		GameEventManager.Instance.OnGameEvent += tutorial.HandleGameEvent;
		GameEventManager.Instance.FireGameEvent(GameEventType.PlayerDied);
		TestWorld.Frames(1);
		// A destroyed Unity object compares equal to null, so PlayerDied ended the tutorial within
		// a frame.
		Assert.True(tutorial == null);
	}

	[Fact]
	public void Level1ShowsTheFingerHintAtItsMarkerAndDrawsThePowerJumpLine()
	{
		TestWorld.Fresh();
		TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonPlay", "tilt", "0.3");
		HUDFinger finger = Game.Instance.gameHUD.FingerHelper;
		bool shown = false;
		// Up to 600 frames pass, stopping once the player reaches height 16, while recording
		// whether the finger hint was ever active.
		for (int i = 0; i < 600 && Player.Instance.BestHeight < 16; i++)
		{
			TestWorld.Frames(1);
			shown |= finger.gameObject.activeSelf;
		}
		Assert.True(shown);
		TutorialDoubleJumpLine line = (TutorialDoubleJumpLine)Object.FindObjectOfType(typeof(TutorialDoubleJumpLine));
		Assert.Equal(160, line.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
	}

	[Fact]
	public void AMovingPlatformTakesTheLengthItsModuleGivesIt()
	{
		TestWorld.Fresh();
		TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonPlay", "frames", "30");
		MovingPlatform platform = (MovingPlatform)Object.FindObjectOfType(typeof(MovingPlatform));
		Assert.Equal(3f, platform.Length);
		Assert.Equal(2f, platform.Speed);
		Assert.Equal(3.5f, platform.leftEndPoint.transform.localPosition.x);
		float x = platform.platform.transform.position.x;
		for (int i = 0; i < 150; i++)
		{
			TestWorld.Frames(1);
			// The platform's offset from its module stays within its length of 3 plus a small
			// margin.
			Assert.InRange(platform.platform.transform.position.x - platform.transform.position.x, -3.1f, 3.1f);
		}
		Assert.NotEqual(x, platform.platform.transform.position.x);
	}
}
