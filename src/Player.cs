/*
 * Drives the ball through one level run: motion, landings, pickups, scoring events and death.
 * BeginPlaying resets the run state and starts an intro fiber. Update moves the ball once the
 * intro is over, runs Play only in CountingDown, and steps whichever fiber is current; that fiber
 * later becomes the mission-complete or death sequence. OnTriggerEnter handles pickups at once and
 * stores platform-like colliders in touching, and Move retries those landings each frame until the
 * ball falls onto them from above.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fibers;

/// <summary>
/// The ball. It falls under gravity, steers by tilt, bounces on the platforms it falls onto, power jumps
/// on a tap, collects pickups and dies by hazards. Its velocity is kept in rigidbody.velocity and the
/// transform is moved here every Update; landings come from OnTriggerEnter with the element colliders.
/// </summary>
public class Player : MonoBehaviour
{
	/// <summary>
	/// Play runs only in CountingDown; Death is accepted in CountingDown or HeadStart, and
	/// collisions count in CountingDown or Complete.
	/// </summary>
	public enum States { Intro, HeadStart, CountingDown, Complete, Dead }
	public enum DoubleJumpState { Ready, Used }
	public enum LevelEndReason { Falling, Rock, ParachuteMine, Titan, MissionFailed }

	/// <summary>
	/// A countdown timer for a timed powerup; the time left may go negative, which simply reads as
	/// inactive.
	/// </summary>
	public class PowerupLogic
	{
		float timeLeft;

		public bool IsActive { get { return timeLeft > 0f; } }
		/// <summary>
		/// Replaces the remaining time rather than adding to it: 3 s left plus a new 5 s pickup
		/// gives 5 s.
		/// </summary>
		public void Activate(float duration) { timeLeft = duration; }
		public void Stop() { timeLeft = 0f; }
		public void Update(float deltaTime) { timeLeft -= deltaTime; }
	}

	/// <summary>
	/// Jump turns a height into a launch speed of sqrt(2 * 30 * h); JUMP_HEIGHT 4.3 gives about
	/// 16.1 per second.
	/// </summary>
	const float GRAVITY = 30f;
	const float JUMP_HEIGHT = 4.3f;			// as Platform.JUMP_HEIGHT: the top of a bounce above the platform
	const float POWER_JUMP_HEIGHT = 7f;
	const float REVIVE_JUMP_HEIGHT = 8f;
	const float MAX_FALL_SPEED = 25f;
	const float DRIFT_FALL_SPEED = 2f;
	const float ROCKET_SPEED = 20f;
	const float TILT_SPEED = 20f;
	/// <summary>
	/// The ball's x is clamped to plus or minus this value, and its x speed is zeroed at the edge.
	/// </summary>
	const float HALF_WIDTH = 7f;
	const float MAGNET_RADIUS = 6f;
	const int STAR_POINTS = 10;
	const int SMACK_POINTS = 50;

	public static Player Instance { get; private set; }

	public Character character;
	public bool doubleJumpDisabled;

	public States State { get; private set; }
	public bool IsInIntro { get { return State == States.Intro; } }
	public bool IsDead { get; private set; }
	public int BestHeight { get; private set; }
	public float BestHeightInWorldPos { get; private set; }
	public float TimeSinceLandedPlatform { get; private set; }
	public DoubleJumpState CurrentDoubleJumpState { get; private set; }
	public bool DoubleJumpDisabled { get { return doubleJumpDisabled; } }
	public PlaySessionData SessionData { get { return sessionData; } }

	public PowerupLogic rocketLogic { get { return rocket; } }
	public PowerupLogic allBounceLogic { get { return allBounce; } }

	PowerupLogic rocket = new PowerupLogic();
	PowerupLogic allBounce = new PowerupLogic();
	PowerupLogic magnet = new PowerupLogic();
	PowerupLogic doubleStars = new PowerupLogic();
	PowerupLogic drifter = new PowerupLogic();
	PowerupLogic[] powerups;

	PlaySessionData sessionData;
	/// <summary>
	/// A manual fiber, advanced only from Update; BeginPlaying terminates the previous one before
	/// resetting.
	/// </summary>
	Fiber flow;
	List<Collider> touching = new List<Collider>();
	/// <summary>
	/// When false, tilt does not steer; a bumper without AlwaysInControl clears it, and it comes
	/// back once the ball falls.
	/// </summary>
	bool inControl;
	/// <summary>
	/// Whether a dead ball keeps moving under gravity after a knock-back; otherwise it stays where
	/// it is.
	/// </summary>
	bool flung;
	int continuesUsed;
	int starStreak;
	int streakPoints;
	float secondTimer;
	/// <summary>
	/// The height before the current frame's move, so TryLand still lands a ball that crossed a
	/// platform top within one frame.
	/// </summary>
	float lastY;

	void Awake()
	{
		Instance = this;
		powerups = new PowerupLogic[] { rocket, allBounce, magnet, doubleStars, drifter };
	}

	#region Play

	public void BeginPlaying()
	{
		Fiber.TerminateIfAble(flow);
		rigidbody.velocity = Vector3.zero;
		State = States.Intro;
		IsDead = false;
		flung = false;
		inControl = true;
		BestHeight = 0;
		BestHeightInWorldPos = transform.position.y;
		TimeSinceLandedPlatform = 0f;
		// A power jump is unavailable until the first landing re-arms it.
		CurrentDoubleJumpState = DoubleJumpState.Used;
		sessionData = new PlaySessionData();
		continuesUsed = 0;
		starStreak = 0;
		streakPoints = 0;
		secondTimer = 0f;
		touching.Clear();
		foreach (PowerupLogic p in powerups)
			p.Stop();

		Game.Instance.HandleBoosts();
		flow = new Fiber(IntroCr(), FiberBucket.Manual);
	}

	IEnumerator IntroCr()
	{
		yield return GameEssientials.GameHUD.IntroCr();
		GameEssientials.ModuleController.ActivateHelpTrail(IsBoostActive(BoostType.HelpTrail) || IsBoostActive(BoostType.HelpTrailMandatory));
		BestHeightInWorldPos = transform.position.y;
		State = States.CountingDown;
		Jump(JUMP_HEIGHT);
	}

	void Update()
	{
		// Move still runs in Complete and Dead, so a flung dead ball falls, but timers, taps and
		// mission checks stop.
		if (State != States.Intro)
		{
			Move(Time.deltaTime);
			if (State == States.CountingDown)
				Play(Time.deltaTime);
		}
		if (flow != null)
			flow.Step();
	}

	void Move(float dt)
	{
		lastY = transform.position.y;
		Vector3 v = rigidbody.velocity;
		if (IsDead)
		{
			// A dead ball that was not knocked back keeps its position and velocity.
			if (!flung)
				return;
			v.y -= GRAVITY * dt;
		}
		else
		{
			if (rocket.IsActive)
				v.y = ROCKET_SPEED;
			else
				v.y = Mathf.Max(v.y - GRAVITY * dt, drifter.IsActive ? -DRIFT_FALL_SPEED : -MAX_FALL_SPEED);
			if (v.y < 0f)
				inControl = true;
			// Steers toward the tilt times 20, closing about a sixth of the gap each frame at 60
			// frames per second.
			if (inControl)
				v.x = Mathf.Lerp(v.x, Input.acceleration.x * TILT_SPEED, dt * 10f);
		}

		// Position is integrated here, and the new velocity is stored back in rigidbody.velocity
		// because Jump, TryLand and the stomp check read it from there.
		Vector3 p = transform.position + v * dt;
		if (Mathf.Abs(p.x) > HALF_WIDTH)
		{
			p.x = Mathf.Sign(p.x) * HALF_WIDTH;
			v.x = 0f;
		}
		transform.position = p;
		rigidbody.velocity = v;
		if (IsDead)
			return;

		if (p.y > BestHeightInWorldPos)
		{
			BestHeightInWorldPos = p.y;
			// HeightIncreased fires only when the whole-metre part grows: going from 12.9 to 13.1
			// fires it with 13, but 13.1 to 13.8 does not.
			if ((int)p.y > BestHeight)
			{
				BestHeight = (int)p.y;
				GameEventManager.Instance.HeightIncreased(BestHeight);
			}
		}

		// a platform the ball rose into is landed on once the ball falls onto it from above
		for (int i = touching.Count - 1; i >= 0; i--)
		{
			// Walked backward because entries are removed, both here and inside TryLand; colliders
			// that are gone, disabled, inactive or no longer overlapping are dropped.
			if (!touching[i] || !touching[i].enabled || !touching[i].gameObject.active || !Overlaps(touching[i]))
				touching.RemoveAt(i);
			else
				TryLand(touching[i]);
		}
	}

	void Play(float dt)
	{
		MapLevelSession session = Game.Instance.ActiveMapLevelSession;
		session.UpdateTime(dt);
		sessionData.secondsPlayed += dt;
		secondTimer += dt;
		// The surplus carries over, and at most one SecondsPlayed event fires per frame.
		if (secondTimer >= 1f)
		{
			secondTimer -= 1f;
			GameEventManager.Instance.FireGameEvent(GameEventType.SecondsPlayed, this);
		}

		TimeSinceLandedPlatform += dt;
		foreach (PowerupLogic p in powerups)
			p.Update(dt);

		if (magnet.IsActive)
		{
			foreach (Transform star in Director.GameElementCache.GetPrefabPoolForGameElementId(GameElementSettings.Id.Star).spawned)
			{
				// Stars within radius 6 (compared squared, against 36) move a fraction 5*dt of the
				// way to the ball each frame.
				if ((star.position - transform.position).sqrMagnitude < MAGNET_RADIUS * MAGNET_RADIUS)
					star.position = Vector3.Lerp(star.position, transform.position, 5f * dt);
			}
		}

		if (Input.GetMouseButtonDown(0))
		{
			sessionData.taps++;
			// Each tap is counted, but only a Ready, enabled power jump fires; it is re-armed only
			// by a landing.
			if (CurrentDoubleJumpState == DoubleJumpState.Ready && !DoubleJumpDisabled)
				PowerJump();
		}

		if (session.IsMissionComplete)
		{
			// The mission-complete fiber replaces the current one, and Play stops from the next
			// frame.
			State = States.Complete;
			flow = new Fiber(MissionCompleteCr(), FiberBucket.Manual);
		}
	}

	void Jump(float height)
	{
		Vector3 v = rigidbody.velocity;
		// Heights below 0.5 are raised to 0.5, so the slowest launch is sqrt(30), about 5.5; the x
		// speed is kept.
		v.y = Mathf.Sqrt(2f * GRAVITY * Mathf.Max(height, 0.5f));
		rigidbody.velocity = v;
	}

	// The closer the tap comes to GameSettings.bestTimeToDoublejump after landing, the higher the jump.
	void PowerJump()
	{
		// With bestTimeToDoublejump 0.5: a tap at 0.5 s gives miss 0 and height 7; a tap at 0.25 s
		// gives miss 0.5 and height 5.25; a tap at 0 s, or at 1 s or later, gives miss 1 and
		// height 3.5.
		float miss = Mathf.Clamp01(Mathf.Abs(1f - TimeSinceLandedPlatform / GameSettings.bestTimeToDoublejump));
		Jump(POWER_JUMP_HEIGHT * Mathf.Lerp(1f, 0.5f, miss));
		inControl = true;
		CurrentDoubleJumpState = DoubleJumpState.Used;
		GameEventManager.Instance.FireGameEvent(GameEventType.DoubleJump, this);
	}

	/// <summary>Bounces the ball as off a platform at t: the top of the jump is JUMP_HEIGHT above it.</summary>
	public void PlatformBounce(Transform t)
	{
		// Example: with the platform at 10 and the ball at 10.5, the height is 3.8 and the peak is
		// 14.3, wherever the ball met the platform.
		Jump(t.position.y + JUMP_HEIGHT - transform.position.y);
		Landed();
	}

	void Landed()
	{
		// Restarts the power-jump timer, restores control, re-arms the power jump and closes the
		// star streak.
		TimeSinceLandedPlatform = 0f;
		inControl = true;
		ResetPowerJump();
		EndStarStreak();
	}

	public void ResetPowerJump()
	{
		if (!DoubleJumpDisabled)
			CurrentDoubleJumpState = DoubleJumpState.Ready;
	}

	#endregion

	#region Collisions

	void OnTriggerEnter(Collider other)
	{
		// Outside CountingDown and Complete nothing is collected or landed on; the first matching
		// component below wins.
		if (State != States.CountingDown && State != States.Complete)
			return;

		Pickup pickup = other.GetComponent<Pickup>();
		if (pickup != null)
		{
			if (!pickup.Collected)
				Collect(pickup);
			return;
		}

		DailyLetter letter = other.GetComponent<DailyLetter>();
		if (letter != null)
		{
			if (!letter.Collected)
			{
				GameEvent e = new GameEvent();
				e.type = GameEventType.DailyLetterCollected;
				e.amount = 1;
				e.letterIndex = Director.DailyChallengeManager.LetterIndexToCollect;
				e.context = this;
				letter.Collect();
				GameEventManager.Instance.FireGameEvent(e);
			}
			return;
		}

		Butterfly butterfly = other.GetComponent<Butterfly>();
		if (butterfly != null)
		{
			butterfly.Collect();
			GameEventManager.Instance.FireGameEvent(GameEventType.Butterfly, this);
			return;
		}

		StompableCritter critter = other.GetComponent<StompableCritter>();
		if (critter != null)
		{
			// A critter is stomped only while the ball falls; a stomp scores as a smack and
			// bounces the ball off the critter like a platform.
			if (rigidbody.velocity.y < 0f && critter.Stomp(transform.position, true))
			{
				DoSmack(critter.transform);
				PlatformBounce(critter.transform);
			}
			return;
		}

		if (other.GetComponent<Platform>() != null || other.GetComponent<PlatformBreakable>() != null
			|| other.GetComponent<PlatformDeadly>() != null || other.GetComponent<Bumper>() != null)
		{
			// Remembered without duplicates, so Move can retry the landing while the ball stays
			// inside the collider.
			if (!touching.Contains(other))
				touching.Add(other);
			TryLand(other);
		}
	}

	bool Overlaps(Collider other)
	{
		Bounds a = collider.bounds;
		Bounds b = other.bounds;
		// A box test on x and y only; touching edges count as overlapping.
		return Mathf.Abs(a.center.x - b.center.x) <= (a.size.x + b.size.x) * 0.5f
			&& Mathf.Abs(a.center.y - b.center.y) <= (a.size.y + b.size.y) * 0.5f;
	}

	// Lands only when falling with the ball's centre above the top of the collider.
	void TryLand(Collider c)
	{
		Bounds b = c.bounds;
		// Example: with the top at 10 and the ball falling, centre 9.8 this frame and 10.3 last
		// frame, the max is 10.3, so it lands. While rising or under a rocket, the collider stays
		// in touching.
		if (rigidbody.velocity.y > 0f || rocket.IsActive || Mathf.Max(transform.position.y, lastY) < b.center.y + b.size.y * 0.5f)
			return;
		PlatformBreakable breakable = c.GetComponent<PlatformBreakable>();
		if (breakable != null && breakable.Broken)
			return;

		// Removed first, so one entry yields one landing; OnBallLanded needs no receiver.
		touching.Remove(c);
		c.gameObject.SendMessage("OnBallLanded", this, SendMessageOptions.DontRequireReceiver);

		Bumper bumper = c.GetComponent<Bumper>();
		if (bumper != null)
		{
			Vector3 v = rigidbody.velocity;
			// The bumper's speed is set directly as upward velocity, not as a height.
			v.y = bumper.speed;
			if (bumper.snapPlayerToPos)
			{
				v.x = 0f;
				transform.position = new Vector3(c.transform.position.x, transform.position.y, transform.position.z);
			}
			rigidbody.velocity = v;
			Landed();
			// Set after Landed, which would otherwise leave control on.
			inControl = bumper.AlwaysInControl;
			if (bumper is Bird)
				sessionData.birdsJumped++;
			else
				sessionData.bouncersJumped++;
			GameEventManager.Instance.FireGameEvent(bumper is Bird ? GameEventType.LandOnBird : GameEventType.LandOnBouncer, this);
		}
		else if (c.GetComponent<PlatformDeadly>() != null)
		{
			// a deadly platform falls away under the ball: no bounce
			GameEventManager.Instance.FireGameEvent(GameEventType.LandOnDeadlyPlatform, this);
		}
		else
		{
			PlatformBounce(c.transform);
			if (breakable != null)
			{
				breakable.Break();
				GameEventManager.Instance.FireGameEvent(GameEventType.LandOnBreakablePlatform, this);
			}
			else
			{
				GameEventManager.Instance.FireGameEvent(GameEventType.LandOnPlatform, this);
			}
		}
	}

	void Collect(Pickup pickup)
	{
		pickup.Collect();
		PickupType type = pickup.pickupType;
		if (type == PickupType.None)
		{
			starStreak++;
			// The multiplier uses the streak including this star: the fifth star gives 10 * 2 =
			// 20, or 40 with double stars.
			int points = STAR_POINTS * GetCurrentLevelMultiplier();
			streakPoints += points;
			sessionData.coinsCollected++;
			GameEventManager.Instance.FireGameEvent(GameEventType.StarCollected, this, 1, false, pickup.transform.position);
			GameEventManager.Instance.ScoreIncreased(points);
		}
		else if (type == PickupType.MysteryBox)
		{
			sessionData.mysteryBoxesCollected++;
			Director.MysteryBoxManager.MysteryBoxCollected();
			GameEventManager.Instance.FireGameEvent(GameEventType.MysteryBox, this);
		}
		else
		{
			// Each modifier level adds a quarter: a base of 8 s at level 2 lasts 12 s, and
			// negative levels count as 0.
			float duration = GameSettings.pickupParameters[type].duration
				* (1f + 0.25f * Mathf.Max(0, Director.UserSettingsManager.Powerups.GetModifierLevel(type)));
			GameEvent e = new GameEvent();
			e.amount = 1;
			e.context = this;
			e.pickUpType = type;
			switch (type)
			{
			case PickupType.Magnet: magnet.Activate(duration); sessionData.magnetsCollected++; e.type = GameEventType.PowerupMagnet; break;
			case PickupType.Rocket: rocket.Activate(duration); sessionData.rocketsCollected++; e.type = GameEventType.PowerupRocket; break;
			case PickupType.DoubleStars: doubleStars.Activate(duration); sessionData.doubleStarsCollected++; e.type = GameEventType.PowerupDoubleStars; break;
			case PickupType.AllBouncers: allBounce.Activate(duration); sessionData.bouncersCollected++; e.type = GameEventType.PowerupAllBouncers; break;
			// Any other powerup type is treated as a drifter.
			default: drifter.Activate(duration); sessionData.driftersCollected++; e.type = GameEventType.PowerupDrifter; break;
			}
			GameEventManager.Instance.FireGameEvent(e);
		}
	}

	void EndStarStreak()
	{
		// The streak event fires only for two or more stars; the best combo is updated either way.
		if (starStreak > 1)
			GameEventManager.Instance.StarStreakEnded(starStreak, streakPoints);
		sessionData.bestCoinCombo = Mathf.Max(sessionData.bestCoinCombo, starStreak);
		starStreak = 0;
		streakPoints = 0;
	}

	public static int GetComboMultiplier(int numStars)
	{
		// 0 to 4 stars give 1, 5 to 9 give 2, and 20 or more stay at 5.
		return Mathf.Clamp(numStars / 5 + 1, 1, 5);
	}

	public int GetCurrentLevelMultiplier()
	{
		return GetComboMultiplier(starStreak) * (doubleStars.IsActive ? 2 : 1);
	}

	public void DoSmack(Transform target)
	{
		sessionData.tikisDestroyed++;
		GameEventManager.Instance.FireGameEvent(GameEventType.Smack, this, 1, false, target.position);
		GameEventManager.Instance.ScoreIncreased(SMACK_POINTS);
	}

	public void ParachuteJumped()
	{
		sessionData.parachutesJumped++;
	}

	public void KeyCollected()
	{
		sessionData.keysCollected++;
	}

	public void SpawnMushroomEffect(Vector3 position)
	{
		Director.PrefabCache.SpawnPuff(position);
	}

	public bool IsBoostActive(BoostType type)
	{
		if (IsDead || !Game.Instance.ActiveBoosts.Contains(type))
			return false;
		// extra time lasts until the clock, frozen by it, runs out
		return type != BoostType.ExtraTime || !Game.Instance.ActiveMapLevelSession.TimeIsUp;
	}

	// No part of the ball changes for the tutorial; the tutorial only calls this when it ends.
	public void EndTutorial()
	{
	}

	#endregion

	#region Death and end

	public void Death(LevelEndReason reason, bool knockBack, Vector3 position)
	{
		// Ignored in other states, so a second hazard or a hit after completion does nothing.
		if (State != States.CountingDown && State != States.HeadStart)
			return;
		State = States.Dead;
		IsDead = true;
		sessionData.endReason = reason;
		EndStarStreak();
		touching.Clear();
		// hit by something: the ball is flung away from it and falls
		flung = knockBack;
		// Knock-back is 6 along the direction away from the hit point plus 10 upward; otherwise
		// the ball stops.
		rigidbody.velocity = knockBack ? (transform.position - position).normalized * 6f + Vector3.up * 10f : Vector3.zero;
		GameEventManager.Instance.FireGameEvent(GameEventType.PlayerDied, this);
		flow = new Fiber(DeathCr(reason), FiberBucket.Manual);
	}

	IEnumerator DeathCr(LevelEndReason reason)
	{
		yield return FiberHelper.Wait(1f);
		// A failed mission ends at once, without a continue offer.
		if (reason != LevelEndReason.MissionFailed)
		{
			int result = 0;
			sessionData.continueShownBefore = true;
			ContinueNormalHUD.ViewParams param = new ContinueNormalHUD.ViewParams();
			param.continuesUsed = continuesUsed;
			param.allowFree = true;
			yield return Director.ViewManager.ShowModalOverlayCr("HUD/ContinueNormalHUD", param, r => result = r is int ? (int)r : 0);
			// Result 1 is a bought continue and 2 a free one; anything else, including a non-int
			// result, ends the level.
			if (result == 1 || result == 2)
			{
				if (result == 1)
				{
					sessionData.retriesBought++;
					Analytics.LogContinueUsed();
				}
				else
				{
					Analytics.LogFreeContinueUsed();
				}
				continuesUsed++;
				Revive();
				yield break;
			}
		}
		EndLevel();
	}

	// Back at the best height with a high jump, so a platform can be found again.
	void Revive()
	{
		IsDead = false;
		flung = false;
		inControl = true;
		rigidbody.velocity = Vector3.zero;
		// x is kept and z is set to 0; the revive jump of 8 launches at about 21.9.
		transform.position = new Vector3(transform.position.x, BestHeightInWorldPos, 0f);
		Jump(REVIVE_JUMP_HEIGHT);
		State = States.CountingDown;
	}

	IEnumerator MissionCompleteCr()
	{
		yield return GameEssientials.GameHUD.MissionCompleteCr();
		EndLevel();
	}

	void EndLevel()
	{
		sessionData.bestHeight = BestHeight;
		UserSettingsManager settings = Director.UserSettingsManager;
		settings.TotalMetersTravelled += BestHeight;
		// Coins collected this run are doubled when double coins is enabled.
		settings.Coins += sessionData.coinsCollected * (settings.DoubleCoinsEnabled ? 2 : 1);
		Director.MysteryBoxManager.EndSession();
		Director.DailyChallengeManager.SaveState();
		// Analytics reads the active session before EndGame is called.
		Analytics.LogEOR(sessionData, Game.Instance.ActiveMapLevelSession);
		Game.Instance.EndGame();
	}

	#endregion

	public static void PlayParticleSystemsRecursively(Transform root, bool play)
	{
		ParticleSystem ps = root.gameObject.GetComponent<ParticleSystem>();
		if (ps != null)
		{
			if (play)
			{
				// Cleared before Play, so the effect restarts empty; children are handled
				// depth-first.
				ps.Clear();
				ps.Play();
			}
			else
			{
				ps.Stop();
			}
		}
		foreach (Transform child in root)
			PlayParticleSystemsRecursively(child, play);
	}
}
