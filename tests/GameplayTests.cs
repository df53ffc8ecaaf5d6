/*
 * Plays the levels end to end and checks the elements inside them: modules, camera, platforms,
 * birds, pickups, rocks, mines, cages, tikis, feathers, butterflies, help trail, fever, the moving
 * deadly trigger and the clock. Levels builds input scripts as space-separated words that Play
 * splits back for TestWorld.Run. It can also start a level straight through Game.StartGame. Its
 * Fresh resets the world, seeds Random with 1 and records every event type into Events. Tests then
 * read the printed output, the Events list or live components returned by Find.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

// The start program's input that plays the levels from the map, and a level started as the map's level
// flow starts it (Game.StartGame) for what the start cannot reach (bought boosts, fever, level 5 at once).
static class Levels
{
	/// <summary>
	/// Taps level 1 on the map and plays it tilting right until the result view shows. Next taps
	/// ButtonNext then ButtonPlay from that result, so the constants only work chained in order:
	/// One, then Two, then Three.
	/// </summary>
	public const string One = "frames 200 tap 1 frames 30 tap ButtonPlay tilt 0.3 until MapLevelResultView frames 30";
	public const string Next = "tap ButtonNext frames 30 tap ButtonPlay";
	public const string Two = Next + " until MapLevelResultView frames 30";
	/// <summary>
	/// After a danger indicator appears it waits 65 frames, then steers left for 10 frames, centres
	/// for 20 and steers right again, taking the ball out of the rock's path.
	/// </summary>
	public const string Dodge = "until DangerIndicator(Clone) frames 65 tilt -0.3 frames 10 tilt 0 frames 20 tilt 0.3";
	/// <summary>
	/// Runs up to the first indicator, then dodges two rocks in turn.
	/// </summary>
	public const string Three = Next + " until DangerIndicator(Clone) frames 50 " + Dodge + " " + Dodge + " until MapLevelResultView frames 30";
	public static List<GameEventType> Events = new List<GameEventType>();

	public static string Play(params string[] inputs)
	{
		Fresh();
		// Inputs are joined and split on single spaces, so no input word may itself contain a
		// space.
		return TestWorld.Run(string.Join(" ", inputs).Split(' '));
	}

	// The ball touches the collider (where the timing of a random element is not to be waited for).
	public static void Touch(Collider c)
	{
		// Moves the ball onto the collider's centre and steps one frame so the contact is
		// registered.
		Player.Instance.transform.position = c.bounds.center;
		TestWorld.Frames(1);
	}

	public static MapLevelSession Start(int id, params BoostType[] boosts)
	{
		Fresh();
		TestWorld.Boot();
		return Begin(id, boosts);
	}

	public static MapLevelSession Begin(int id, params BoostType[] boosts)
	{
		Game.Instance.ActiveBoosts.AddRange(boosts);
		// Boosts are added before StartGame runs so it sees them; the start runs on the fiber
		// pool, and two frames pass before the new session is returned.
		FiberCtrl.Pool.Run(Game.Instance.StartGame(Director.MapLevelDatabase.GetMapLevelById(id)));
		TestWorld.Frames(2);
		return Game.Instance.ActiveMapLevelSession;
	}

	static void Fresh()
	{
		TestWorld.Fresh();
		// Seed 1 makes the random spawns repeat from run to run, so the asserted module names and
		// positions hold.
		UnityEngine.Random.seed = 1;
		Events.Clear();
		GameEventManager.Instance.OnGameEvent += delegate(GameEvent e) { Events.Add(e.type); };
	}

	public static T Find<T>() where T : Component
	{
		// Skips components whose object is inactive in the hierarchy and returns the first active
		// one, or null when there is none.
		foreach (T c in Object.FindObjectsOfType(typeof(T)))
			if (c.gameObject.activeInHierarchy)
				return c;
		return null;
	}
}

public class GameplayTests
{
	[Fact]
	public void ModulesStackOnTopOfEachOtherAndALevelStartsWithoutTheLastOnesElements()
	{
		Levels.Play("frames 200");
		// A bumper spawned outside any level must be switched off when level 5 begins.
		GameElement loose = Director.GameElementCache.Spawn(GameElementSettings.Id.Bumper, new Vector3(6f, 30f, 0f));
		Levels.Begin(5);
		Assert.False(loose.gameObject.activeSelf);
		// Spawning a PlayerStart element through the cache gives null.
		Assert.Null(Director.GameElementCache.Spawn(GameElementSettings.Id.PlayerStart, new SerializedGameElement(), Vector3.zero));

		Engine.Acceleration = new Vector3(0.3f, 0f, 0f);
		float top = 0f;
		List<string> modules = new List<string>();
		// Runs up to 2400 frames or until the session ends. Each frame it records the current
		// module, tracks the highest platform, and fails if two spawned platforms share a
		// position, which would mean overlapping modules.
		for (int i = 0; i < 2400 && Game.Instance.ActiveMapLevelSession != null; i++)
		{
			TestWorld.Frames(1);
			Seen(modules);
			HashSet<Vector3> places = new HashSet<Vector3>();
			foreach (Transform t in Director.GameElementCache.GetPrefabPoolForGameElementId(GameElementSettings.Id.Platform).spawned)
			{
				Assert.True(places.Add(t.position), "two platforms at " + t.position);
				top = Mathf.Max(top, t.position.y);
			}
		}
		// A top platform above 170 units shows several modules were stacked.
		Assert.True(top > 170f);
		// player level 1: the in-game mystery box spawner leaves the stars alone
		Assert.DoesNotContain(GameEventType.MysteryBox, Levels.Events);
		// the level's own module, then random ones from rank 1: rank 0 holds the levels' own modules
		Assert.Equal(new List<string> { "Level005", "Climb", "Hazards" }, modules);
		Levels.Begin(6); // another theme, no module of its own
		// Begin only waits two frames, so this loop waits until level 6's session is active before
		// modules are collected.
		while (Game.Instance.ActiveMapLevelSession == null)
			TestWorld.Frames(1);
		modules.Clear();
		while (Game.Instance.ActiveMapLevelSession != null)
		{
			Seen(modules);
			TestWorld.Frames(1);
		}
		Assert.Equal(new List<string> { "Climb", "Hazards" }, modules);
	}

	[Fact]
	public void TheCameraFollowsTheBallOverBackdropsAndFoliage()
	{
		Levels.Play("frames 200 tap 1 frames 30 tap ButtonPlay tilt 0.3 frames 300");
		float best = Player.Instance.BestHeightInWorldPos;
		Assert.True(best > 20f);
		// The camera must stay within 6 units of the ball's best height in world units.
		Assert.InRange(GameEssientials.GameCamera.transform.position.y, best - 6f, best + 6f);
		Assert.NotNull(Levels.Find<BackDropModule>());
		List<float> foliage = new List<float>();
		foreach (FoliageSegment s in Object.FindObjectsOfType(typeof(FoliageSegment)))
			if (s.gameObject.activeInHierarchy)
				foliage.Add(s.transform.position.y);
		foliage.Sort();
		// After 300 frames there are exactly two active foliage segments, at 0 and 40.
		Assert.Equal(new List<float> { 0f, 40f }, foliage);
	}

	[Fact]
	public void PlatformsBreakMoveAndADeadlyOneFallsAway()
	{
		// Plays level 1, then level 2 with a steer left at 116 frames and back to centre, so the
		// ball lands on breakable, bouncing and deadly platforms and dies.
		string output = Levels.Play(Levels.One, Levels.Next, "frames 116 tilt -0.7 frames 22 tilt 0 until MapLevelResultView");
		Assert.Contains("event: LandOnBreakablePlatform", output);
		Assert.Contains("event: LandOnBouncer", output);
		Assert.Contains("event: LandOnDeadlyPlatform", output);
		Assert.Contains("event: PlayerDied", output);
		Assert.Contains("result: level 2 failed", output);

		// A moving platform spawned by hand at height 50 must move within 10 frames, and its box
		// collider's centre must follow the platform's local x to 3 decimals.
		MovingPlatform moving = Director.GameElementCache.Spawn(GameElementSettings.Id.MovingPlatform, new Vector3(0f, 50f, 0f)).GetComponentInChildren<MovingPlatform>();
		float x = moving.platform.transform.position.x;
		TestWorld.Frames(10);
		Assert.NotEqual(x, moving.platform.transform.position.x);
		Assert.Equal(moving.platform.transform.localPosition.x, ((BoxCollider)moving.collider).center.x, 3);
	}

	[Fact]
	public void ABirdSquawksWhenTappedOncePerSecond()
	{
		// The second tap comes 17 frames after the first, still within a second, so 8 frames later
		// the bird is idle; once 20 more frames pass, a new tap plays hit.
		string output = Levels.Play("frames 200 tap 1 frames 30 tap ButtonPlay tilt 0.3 until Bird tap Bird frames 17 tap Bird frames 8");
		Assert.Contains("event: LandOnBouncer", output);
		Bird bird = Engine.FindActive("Bird")[0].GetComponent<Bird>();
		Assert.True(bird.anim.IsPlaying("idle"));
		TestWorld.Frames(20);
		Assert.True(UITap.TapNamed("Bird"));
		TestWorld.Frames(1);
		Assert.True(bird.anim.IsPlaying("hit"));
	}

	[Fact]
	public void PowerUpsLettersAndTheParachuteMineArePickedUpOnTheWay()
	{
		string output = Levels.Play(Levels.One, Levels.Two, Levels.Next,
			"frames 100 tilt -0.45 frames 12 touch frames 30 tilt 0.3 frames 10 tilt 0.05 frames 60 tilt 0.3 until MapLevelResultView");
		Assert.Contains("HUDPowerUp: Label=\"Magnet\"", output);
		Assert.Contains("HUDPowerUp: Label=\"Double Multiplier\"", output);
		Assert.Contains("event: DailyLetterCollected", output);
		Assert.Contains("view opened: HUDDailyLetter", output);
		Assert.Equal(1, Director.DailyChallengeManager.LettersCollected);
		Assert.Contains("HUDPowerUp: Label=\"Rocket\"", output);
		Assert.Contains("HUDPowerUp: Label=\"Mushroom\"", output);
		Assert.Contains("event: ParachuteMineDestroyed", output);
		// Only the output after the PowerupAllBouncers mention is searched, so the bouncer landing
		// found is one that follows it.
		Assert.Contains("event: LandOnBouncer", output.Substring(output.IndexOf("PowerupAllBouncers")));
		Assert.Contains("result: level 3 complete", output);
		// Types with no power-up give an empty name and an empty sprite name.
		Assert.Equal("", Pickup.GetPowerUpName(PickupType.MysteryBox));
		Assert.Equal("", Pickup.GetPowerUpAtlasSpriteName(PickupType.None));
	}

	[Fact]
	public void RocksHomeInButCanBeDodgedAndMysteryBoxesComeUpOnTheWay()
	{
		string output = Levels.Play(Levels.One, Levels.Two, Levels.Three);
		// Cuts the output at level 3's title so events from earlier levels do not count.
		string three = output.Substring(output.IndexOf("Title=\"Level 3\""));
		Assert.Contains("danger above", three);
		Assert.True(Count(three, "event: SurviveRock") >= 2);
		Assert.Contains("event: MysteryBox", three);
		// the spawner put a box in place of a star, away from the one the level places at 44 m
		Assert.Contains(Boxes(), y => y != 44f);
		Assert.Contains("result: level 3 complete", three);

		// Level 3 is played without the dodge steps, and a rock kills the ball.
		output = Levels.Play(Levels.One, Levels.Two, Levels.Next, "until MapLevelResultView");
		Assert.Contains("event: PlayerDied (Rock)", output);
		Assert.Contains("result: level 3 failed", output);
	}

	[Fact]
	public void FallingOffOrTouchingAMineEndsThePlay()
	{
		string output = Levels.Play("frames 200 tap 1 frames 30 tap ButtonPlay tilt -0.15 until MapLevelResultView");
		// The newline checks that nothing follows "(Falling)" on the death line.
		Assert.Contains("event: PlayerDied (Falling)\n", output);
		Assert.Contains("view opened: ContinueNormalHUD", output);
		Assert.Contains("result: level 1 failed", output);

		output = Levels.Play(Levels.One, Levels.Two, Levels.Next,
			"frames 100 tilt -0.45 frames 12 touch frames 30 tilt 0.3 frames 10 tilt 0.15 until MapLevelResultView");
		Assert.Contains("event: PlayerDied (ParachuteMine)", output);
	}

	[Fact]
	public void TheKeyAndTheCageFreeTheCagedFriend()
	{
		string output = Levels.Play(Levels.One, Levels.Two, Levels.Three, Levels.Next,
			"frames 192 tilt -0.6 frames 28 tilt 0 frames 30 tilt 0.6 until MapLevelResultView");
		Assert.Contains("HUDMissionFindCage: Label=\"Find the cage!\"", output);
		Assert.Contains("event: BallCageKeyCollected", output);
		Assert.Contains("event: BallCageOpened", output);
		Assert.Contains("result: level 4 complete", output);

		// without the key the cage stays shut
		Levels.Start(4);
		TestWorld.Frames(60);
		// Spawned on the ball so it is touched at once; with no key, no open event fires, the cage
		// stays shut and the ball lives.
		GameElement cage = Director.GameElementCache.Spawn(GameElementSettings.Id.BallCage, Player.Instance.transform.position);
		TestWorld.Frames(5);
		Assert.DoesNotContain(GameEventType.BallCageOpened, Levels.Events);
		Assert.True(cage.GetComponentInChildren<BallCage>().cage.gameObject.activeSelf);
		Assert.False(Player.Instance.IsDead);
	}

	[Fact]
	public void ACageOnALevelWithoutARescueFailsTheMission()
	{
		Levels.Play("frames 200 tap 1 frames 30 tap ButtonPlay frames 90");
		// Level 1 has no rescue, so touching a cage ends play as MissionFailed; no continue offer
		// appears in the next 60 frames and the session is gone.
		Director.GameElementCache.Spawn(GameElementSettings.Id.BallCage, Player.Instance.transform.position);
		TestWorld.Frames(5);
		Assert.Equal(Player.LevelEndReason.MissionFailed, Player.Instance.SessionData.endReason);
		for (int i = 0; i < 60; i++)
		{
			TestWorld.Frames(1);
			Assert.Empty(Engine.FindActive("ContinueNormalHUD"));
		}
		Assert.Null(Game.Instance.ActiveMapLevelSession);
		Assert.False(Game.Instance.LastMapLevelSession.IsMissionComplete);
	}

	[Fact]
	public void TikisAreSmackedWhenTheBallHitsThemUp()
	{
		Levels.Play(Levels.One, Levels.Next, "frames 160");
		PeekingTiki peeking = Levels.Find<PeekingTiki>();
		AnimationState up = peeking.tikiAnimation["Take 001"];
		// The tiki's "Take 001" clip moves it. A hit once the clip is past 0.96 does not count;
		// the first wait ensures that. A hit made between 0.2 and 0.8 counts exactly once.
		while (up.normalizedTime < 0.96f)
			TestWorld.Frames(1);
		peeking.SendMessage("Hit", Player.Instance.collider);
		Assert.DoesNotContain(GameEventType.PeekingTikiSmacked, Levels.Events);
		while (up.normalizedTime < 0.2f || up.normalizedTime > 0.8f)
			TestWorld.Frames(1);
		Levels.Touch(peeking.tikiPivot.collider);
		peeking.SendMessage("Hit", Player.Instance.collider);
		Assert.Single(Levels.Events.FindAll(t => t == GameEventType.PeekingTikiSmacked));

		ClimbingTiki climbing = Levels.Find<ClimbingTiki>();
		// A pickup's collider hitting the climbing tiki is ignored. The ball's touch smacks it and
		// readies the double jump, and each of the two smacks here also fires a Smack event.
		climbing.SendMessage("Hit", Levels.Find<Pickup>().collider);
		Assert.False(climbing.IsSmacked);
		Levels.Touch(climbing.CollisionBox.collider);
		Assert.True(climbing.IsSmacked);
		Assert.Contains(GameEventType.ClimbingTikiSmacked, Levels.Events);
		Assert.Equal(Player.DoubleJumpState.Ready, Player.Instance.CurrentDoubleJumpState);
		Assert.Equal(2, Levels.Events.FindAll(t => t == GameEventType.Smack).Count);
	}

	[Fact]
	public void AFeatherFloatsDownOnceTheBallNearsAndIsCaughtOnce()
	{
		Levels.Play(Levels.One, Levels.Next, "frames 290");
		TukaFeather feather = Levels.Find<TukaFeather>();
		// After 290 frames in level 2 the feather has already floated below 40.
		Assert.True(feather.FeatherPivot.position.y < 40f);
		feather.SendMessage("Hit", Levels.Find<Pickup>().collider);
		Assert.False(feather.IsCollected);
		Levels.Touch(feather.FeatherPivot.collider);
		// The second touch must not fire a second catch event.
		Levels.Touch(feather.FeatherPivot.collider);
		Assert.Single(Levels.Events.FindAll(t => t == GameEventType.TukaFeatherCollected));
	}

	[Fact]
	public void AButterflyFliesOffFromTheBallButCanBeCaught()
	{
		Levels.Play("frames 200 tap 1 frames 30 tap ButtonPlay frames 90");
		Butterfly butterfly = Director.GameElementCache.Spawn(GameElementSettings.Id.Butterfly, Player.Instance.transform.position + new Vector3(4f, 0f, 0f))
			.GetComponentInChildren<Butterfly>();
		TestWorld.Frames(1);
		// One frame after spawning 4 units beside the ball it is already flying away; a touch
		// still catches it, and it goes inactive a frame later.
		Assert.True(butterfly.movingFromPlayer);
		Levels.Touch(butterfly.collider);
		Assert.Contains(GameEventType.Butterfly, Levels.Events);
		TestWorld.Frames(1);
		Assert.False(butterfly.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheHelpTrailAndItsJumpIconsShowOnlyWithTheBoost()
	{
		// With HelpTrailMandatory, level 5 shows the trail and full-size jump icons; without it
		// the icons are scaled to zero, and level 2 with HelpTrail gets no trail.
		Levels.Start(5, BoostType.HelpTrailMandatory);
		TestWorld.Frames(90);
		Assert.True(GameEssientials.ModuleController.HelpTrail.activeSelf);
		Assert.Equal(Vector3.one, Levels.Find<HelpTrailJumpIcon>().gfx.transform.localScale);

		Levels.Start(5);
		TestWorld.Frames(90);
		Assert.False(GameEssientials.ModuleController.HelpTrail.activeSelf);
		Assert.Equal(Vector3.zero, Levels.Find<HelpTrailJumpIcon>().gfx.transform.localScale);

		Levels.Start(2, BoostType.HelpTrail);
		Assert.False(GameEssientials.ModuleController.HasHelpTrail);
	}

	[Fact]
	public void FeverModeRushesTheGameSpeedOnce()
	{
		Levels.Start(1);
		TestWorld.Frames(90);
		// In level 1 the moving deadly trigger sits at x = 1000 and the clock's hand pivot is
		// hidden.
		Assert.Equal(1000f, GameEssientials.MovingDeadlyTrigger.transform.position.x);
		Assert.False(GameEssientials.GameHUD.clock.rotatePivot.gameObject.activeSelf);
		FeverModeLogic fever = GameEssientials.Instance.FeverMode;
		fever.StartFever();
		// A second StartFever while fever is active fires no second activation event.
		fever.StartFever();
		Assert.Single(Levels.Events.FindAll(t => t == GameEventType.FeverModeActivated));
		TestWorld.Frames(2);
		Assert.Equal(GameSettings.gameSpeedMax, Director.Instance.GameDifficultySpeed);
		TestWorld.Frames(100);
		Assert.False(fever.IsActive);
		// Once fever ends, speed is back on the height curve: Lerp from min to max by best height
		// over gameSpeedMaxAtHeight, clamped to 0..1; half that height gives the midpoint speed.
		Assert.Equal(Mathf.Lerp(GameSettings.gameSpeedMin, GameSettings.gameSpeedMax, Player.Instance.BestHeight / GameSettings.gameSpeedMaxAtHeight), Director.Instance.GameDifficultySpeed);
		// After fever is over it can be started again.
		fever.StartFever();
		Assert.Equal(2, Levels.Events.FindAll(t => t == GameEventType.FeverModeActivated).Count);
		UICamera.CustomFadeColor = Color.white;
		// EndGame clears a custom fade colour.
		Game.Instance.EndGame();
		Assert.Null(UICamera.CustomFadeColor);
	}

	[Fact]
	public void TheTitanRisesOnceTheTimeIsUp()
	{
		// Level 4 without the last steer right lets the time run out, and the rising titan kills
		// the ball.
		string output = Levels.Play(Levels.One, Levels.Two, Levels.Three, Levels.Next, "frames 192 tilt -0.6 frames 28 tilt 0 until MapLevelResultView");
		string four = output.Substring(output.IndexOf("event: BallCageKeyCollected"));
		Assert.Contains("time left 1s", four);
		Assert.Contains("view opened: HUDHurryUp", four);
		Assert.Contains("event: PlayerDied (Titan)", four);
		Assert.Contains("result: level 4 failed", four);

		// The clone keeps the defaults for restoring. The first save, with nothing changed, writes
		// no developer key. After SlowSpeed becomes 9 the save is loaded back as 9, even with
		// DefaultProperties reset to the clone; the last line restores the clone.
		MovingDeadlyTrigger.Properties old = MovingDeadlyTrigger.DefaultProperties.Clone();
		MovingDeadlyTrigger.SaveProperties(old);
		Assert.Null(PlayerPrefs.GetString("developer_killtrigger_properties", null));
		MovingDeadlyTrigger.DefaultProperties.SlowSpeed = 9f;
		MovingDeadlyTrigger.SaveProperties(old);
		MovingDeadlyTrigger.DefaultProperties = old;
		MovingDeadlyTrigger.LoadProperties();
		Assert.Equal(9f, MovingDeadlyTrigger.DefaultProperties.SlowSpeed);
		MovingDeadlyTrigger.DefaultProperties = old;
	}

	[Fact]
	public void TheClockFreezesWithExtraTimeThenHurriesUpAndTheBoostIconSlidesOut()
	{
		MapLevelSession session = Levels.Start(2, BoostType.ExtraTime);
		HUDTikiClock clock = GameEssientials.GameHUD.clock;
		HUDBoostSlideIn boost = Levels.Find<HUDBoostSlideIn>();
		// 60 + 90 × 30 + 10 = 2770 frames use up the level time while ExtraTime's freeze still has
		// 14 to 15 left; 15 × 30 = 450 frames more end the freeze and bring the hurry-up.
		TestWorld.Frames(60 + 90 * 30 + 10);
		Assert.Equal(0f, session.TimeLeft);
		Assert.InRange(session.FreezeTimeLeft, 14f, 15f);
		Assert.False(session.TimeIsUp);
		Assert.True(clock.frozenPivot.activeSelf);
		Assert.True(boost.visible);
		Assert.Empty(Engine.FindActive("HUDHurryUp"));
		TestWorld.Frames(15 * 30);
		Assert.True(session.TimeIsUp);
		Assert.True(clock.normalPivot.activeSelf);
		Assert.Single(Engine.FindActive("HUDHurryUp"));
		Assert.False(boost.visible);

		// the play ends while the icon slides out: the next play's icon still slides out
		Game.Instance.EndGame();
		Levels.Begin(2, BoostType.ExtraTime);
		// ActiveBoosts is cleared after each Begin so the next Begin does not add a second
		// ExtraTime.
		Game.Instance.ActiveBoosts.Clear();
		TestWorld.Frames(2);
		Game.Instance.EndGame();
		Levels.Begin(2, BoostType.ExtraTime);
		boost = Levels.Find<HUDBoostSlideIn>();
		Game.Instance.ActiveBoosts.Clear();
		TestWorld.Frames(30);
		// Thirty frames into the new play the boost icon has slid down to about zero height.
		Assert.InRange(boost.height, 0f, 0.1f);
	}

	static List<float> Boxes()
	{
		// Despawned boxes are counted as well, so a box already collected still shows where it was
		// placed.
		PrefabPool pool = Director.GameElementCache.GetPrefabPoolForGameElementId(GameElementSettings.Id.MysteryBox);
		List<float> ys = new List<float>();
		foreach (Transform t in pool.spawned)
			ys.Add(t.position.y);
		foreach (Transform t in pool.despawned)
			ys.Add(t.position.y);
		return ys;
	}

	// The module loaded last, added to the names when new.
	static void Seen(List<string> names)
	{
		ModuleCache.LoadedModuleInfo m = Director.ModuleCache.CurrentModuleInfo;
		string name = Director.ModuleCache.GetModuleName(m.moduleRank, m.moduleIndex);
		if (!names.Contains(name))
			names.Add(name);
	}

	static int Count(string text, string part)
	{
		// Splitting on the phrase gives one more piece than there are matches, so 2 matches give 3
		// pieces.
		return text.Split(part).Length - 1;
	}
}
