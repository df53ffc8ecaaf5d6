/*
 * Drives a rising kill line that chases the player up the level and ends the run with a Titan
 * death when the player drops below it. Tuning lives in one shared static Properties object loaded
 * from PlayerPrefs JSON, and its Variation picks one of three coroutines that set Speed over time,
 * run on a manually stepped Fiber. Update steps that fiber, adds Speed to yPosition, clamps the
 * line to the camera, then updates sounds and checks for a hit. OnEnable and OnDisable start and
 * tear down the sounds, particles and fiber, and save and restore GameSettings.killTriggerOffset.
 */
using System.Collections.Generic;
using UnityEngine;
using Fibers;
using System.Collections;

public class MovingDeadlyTrigger : MonoBehaviour
{
	#region Statics

	/// <summary>
	/// Global switch checked in Update; while false the trigger still moves and plays sounds but
	/// never kills.
	/// </summary>
	public static bool IsDeadly = true;

	/// <summary>
	/// Shared by every instance; LoadProperties replaces the whole object, so anyone holding an
	/// older reference keeps the previous one.
	/// </summary>
	public static Properties DefaultProperties = new Properties();

	const string PREFS_DEVELOPER_KILLTRIGGER_PROPERTIES = "developer_killtrigger_properties";

	/// <summary>
	/// Runs once before the class is first used, so saved tuning overrides the constructor defaults
	/// before any instance reads them.
	/// </summary>
	static MovingDeadlyTrigger()
	{
		LoadProperties();
	}

	/// <summary>
	/// Reading this overwrites the shared Variation with Static before comparing, a side effect
	/// that Update then treats as a variation change if another variation was running.
	/// </summary>
	public static bool IsDeadlyTriggerDisabled
	{
		get
		{
			SetVariationBasedOnABTesting();
			return DefaultProperties.Variation == (int)Variations.Off;
		}
	}

	static void SetVariationBasedOnABTesting()
	{
		DefaultProperties.Variation = (int)Variations.Static;
	}

	/// <summary>
	/// Writes only when the tuning differs, field by field via Equal, from the snapshot passed in;
	/// callers should pass a Clone taken before editing, since passing DefaultProperties itself
	/// compares it with itself and skips the write.
	/// </summary>
	public static void SaveProperties(Properties oldProperties)
	{
		if (DefaultProperties.Equal(oldProperties))
		{
			return;
		}

		string json = JsonSerializer.Encode(DefaultProperties);
		PlayerPrefs.SetString(PREFS_DEVELOPER_KILLTRIGGER_PROPERTIES, json);
	}

	public static void LoadProperties()
	{
		// A missing key returns the empty default, which leaves the constructor defaults in place.
		string json = PlayerPrefs.GetString(PREFS_DEVELOPER_KILLTRIGGER_PROPERTIES, string.Empty);
		if (!string.IsNullOrEmpty(json))
		{
			DefaultProperties = JsonSerializer.Decode<Properties>(json);
		}
	}

	#endregion

	/// <summary>
	/// Tuning for every variation. A new field must be added to the constructor, Equal and Clone,
	/// or saving misses its changes and clones drop it. The JSON keys, not the property names, are
	/// what is stored, so keep them unchanged; slowSpeed and the crazy keys start lowercase.
	/// </summary>
	public class Properties
	{
		public Properties()
		{
			StartOffset = 11f;
			EndOffset = 15f;

			SlowSpeed = 3.2f;
			SlowDuration = 13f;

			FastSpeed = 4.1f;
			FastDuration = 5f;

			CrazyHeight = 300f;
			CrazyDuration = 30f;
			UseCrazyHeight = false;
			CrazySlowSpeed = 4.16f;
			CrazySlowDuration = 13f;

			CrazyFastSpeed = 5.3299994f;
			CrazyFastDuration = 5f;

			DynamicNextAgressiveModeDurationMin = 6f;
			DynamicNextAgressiveModeDurationMax = 14f;
			DynamicAgressiveModeDuration = 5f;

			DynamicTimeWindowToIncreaseHeightBeforeSpeedup = 0.5f;
			DynamicTimeWindowToIncreaseHeightBeforeSpeedupGreater = 2f;

			DynamicSlowSpeed = 2f;
			DynamicFastSpeed = 6f;

			Variation = 0;
		}

		[JsonSerializable("StartOffset")]
		public float StartOffset { get; set; }
		[JsonSerializable("EndOffset")]
		public float EndOffset { get; set; }

		[JsonSerializable("slowSpeed")]
		public float SlowSpeed { get; set; }
		[JsonSerializable("SlowDuration")]
		public float SlowDuration { get; set; }

		[JsonSerializable("FastSpeed")]
		public float FastSpeed { get; set; }
		[JsonSerializable("FastDuration")]
		public float FastDuration { get; set; }

		[JsonSerializable("crazyHeight")]
		public float CrazyHeight { get; set; }
		[JsonSerializable("crazyDuration")]
		public float CrazyDuration { get; set; }
		[JsonSerializable("useCrazyHeight")]
		public bool  UseCrazyHeight { get; set; }
		[JsonSerializable("crazySlowSpeed")]
		public float CrazySlowSpeed { get; set; }
		[JsonSerializable("crazySlowDuration")]
		public float CrazySlowDuration { get; set; }

		[JsonSerializable("crazyFastSpeed")]
		public float CrazyFastSpeed { get; set; }
		[JsonSerializable("crazyFastDuration")]
		public float CrazyFastDuration { get; set; }

		[JsonSerializable("DynamicNextAgressiveModeDurationMin")]
		public float DynamicNextAgressiveModeDurationMin { get; set; }
		[JsonSerializable("DynamicNextAgressiveModeDurationMax")]
		public float DynamicNextAgressiveModeDurationMax { get; set; }
		[JsonSerializable("DynamicAgressiveModeDuration")]
		public float DynamicAgressiveModeDuration { get; set; }
		
		[JsonSerializable("DynamicTimeWindowToIncreaseHeightBeforeSpeedup")]
		public float DynamicTimeWindowToIncreaseHeightBeforeSpeedup  { get; set; }
		[JsonSerializable("DynamicTimeWindowToIncreaseHeightBeforeSpeedupGreater")]
		public float DynamicTimeWindowToIncreaseHeightBeforeSpeedupGreater { get; set; }

		[JsonSerializable("DynamicSlowSpeed")]
		public float DynamicSlowSpeed { get; set; }
		[JsonSerializable("DynamicFastSpeed")]
		public float DynamicFastSpeed { get; set; }
		
		[JsonSerializable("Variation")]
		public int Variation { get; set; }

		/// <summary>
		/// Exact float comparison over every field; SaveProperties uses it to decide whether
		/// anything was edited.
		/// </summary>
		public bool Equal(Properties p)
		{
			return
				p.StartOffset == StartOffset && p.EndOffset == EndOffset &&
				p.SlowSpeed == SlowSpeed && p.SlowDuration == SlowDuration &&
				p.FastSpeed == FastSpeed && p.FastDuration == FastDuration &&
				p.CrazyHeight == CrazyHeight && p.CrazyDuration == CrazyDuration &&
				p.UseCrazyHeight == UseCrazyHeight && p.CrazySlowSpeed == CrazySlowSpeed &&
				p.CrazySlowDuration == CrazySlowDuration && p.CrazyFastSpeed == CrazyFastSpeed &&
				p.CrazyFastDuration == CrazyFastDuration && p.DynamicNextAgressiveModeDurationMin == DynamicNextAgressiveModeDurationMin &&
				p.DynamicNextAgressiveModeDurationMax == DynamicNextAgressiveModeDurationMax && p.DynamicAgressiveModeDuration == DynamicAgressiveModeDuration &&
				p.DynamicTimeWindowToIncreaseHeightBeforeSpeedup == DynamicTimeWindowToIncreaseHeightBeforeSpeedup &&
				p.DynamicTimeWindowToIncreaseHeightBeforeSpeedupGreater == DynamicTimeWindowToIncreaseHeightBeforeSpeedupGreater &&
				p.DynamicSlowSpeed == DynamicSlowSpeed && p.DynamicFastSpeed == DynamicFastSpeed && p.Variation == Variation;
		}

		/// <summary>
		/// Copies every field into a new object, giving an independent snapshot to compare against
		/// later.
		/// </summary>
		public Properties Clone()
		{
			return new Properties()
			{
				StartOffset = StartOffset,
				EndOffset = EndOffset,
				SlowSpeed = SlowSpeed,
				SlowDuration = SlowDuration,
				FastSpeed = FastSpeed,
				FastDuration = FastDuration,
				CrazyHeight = CrazyHeight,
				CrazyDuration = CrazyDuration,
				UseCrazyHeight = UseCrazyHeight,
				CrazySlowSpeed = CrazySlowSpeed,
				CrazySlowDuration = CrazySlowDuration,
				CrazyFastSpeed = CrazyFastSpeed,
				CrazyFastDuration = CrazyFastDuration,
				DynamicNextAgressiveModeDurationMin = DynamicNextAgressiveModeDurationMin,
				DynamicNextAgressiveModeDurationMax = DynamicNextAgressiveModeDurationMax,
				DynamicAgressiveModeDuration = DynamicAgressiveModeDuration,
				DynamicTimeWindowToIncreaseHeightBeforeSpeedup = DynamicTimeWindowToIncreaseHeightBeforeSpeedup,
				DynamicTimeWindowToIncreaseHeightBeforeSpeedupGreater = DynamicTimeWindowToIncreaseHeightBeforeSpeedupGreater,
				DynamicSlowSpeed = DynamicSlowSpeed,
				DynamicFastSpeed = DynamicFastSpeed,
				Variation = Variation
			};
		}
	}

	/// <summary>
	/// These curves are sampled with the closeness value from UpdateSounds: 0 when the player is 18
	/// or more units above the line, 1 at or below it.
	/// </summary>
	public AnimationCurve SawVolume;
	public AnimationCurve DrumsVolume;
	public AnimationCurve DrumsVsMusicVolume;

	public AnimationCurve ShakeCurve;

	public ParticleSystem particleSystem;
	public Transform jaw;
	
	/// <summary>
	/// Vertical speed in units per second; the running logic coroutine sets it and Update adds it
	/// to yPosition each frame.
	/// </summary>
	private float Speed;
	private float targetSpeed;
	private float yPosition;
	/// <summary>
	/// How far below the camera the line may lag before it is pulled up; also the divisor of
	/// NormalizedPosition.
	/// </summary>
	private float offset;

	private List<GameObject> wheels;
	private float wheelRotation = 0;
	/// <summary>
	/// Whether the player was in the kill zone last frame, so a death fires only on entering it.
	/// </summary>
	private bool lastHit;
	private AudioSource drums;
	private AudioSource saw;

	/// <summary>
	/// Runs the current variation's coroutine; it uses the Manual bucket, so only Update advances
	/// it.
	/// </summary>
	private Fiber logicFiber;

	public enum Variations
	{
		Off = 0,
		Static,
		MoveTwoSpeeds,
		Dynamic
	}

	/// <summary>
	/// The variation the current fiber was built for, compared with the shared setting on each
	/// Update.
	/// </summary>
	Variations currentVariance;

	delegate System.Collections.IEnumerator Code();
	Dictionary<Variations, Code> variationToCode;

	float killTriggerOffset;
	bool tikiAnimationsStarted;

	private void OnEnable()
	{
		offset = GameSettings.killTriggerOffset;
		yPosition = -offset;
		wheels = new List<GameObject>();
		
		lastHit = false;
		tikiAnimationsStarted = false;
		drums = Director.GameSounds.killTriggerDrums.Play();
		drums.volume = 0;
		saw = Director.GameSounds.killTriggerSaw.Play();
		saw.volume = 0;

		particleSystem.Play();

		// CreateLogic reads the stored Variation before SetVariationBasedOnABTesting runs below,
		// so if the stored value was not Static, the next Update sees a change and rebuilds the
		// fiber.
		CreateLogic();
		currentVariance = (Variations)DefaultProperties.Variation;
		
		// Saved so OnDisable can put back the value that Update overwrites every frame.
		killTriggerOffset = GameSettings.killTriggerOffset;
		timePlayed = 0;

		SetVariationBasedOnABTesting();

		// Parks the trigger far below until Update first places it.
		transform.position = new Vector3(0, -1000, 0);
		agressiveVolume = 0;
		timeUpVolume = 0;

		if(Application.isPlaying)
		{
			UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>(true);
			foreach (UIWidget widget in widgets)
			{
				widget.disabledUpdateAtRuntime = true;
			}
		}
	}

	/// <summary>
	/// Undoes OnEnable: destroys the sound objects started there, terminates the fiber and restores
	/// GameSettings.killTriggerOffset.
	/// </summary>
	private void OnDisable()
	{
		foreach (GameObject w in wheels)
			Destroy(w);
		wheels.Clear();

		if (drums != null)
			Destroy(drums.gameObject);
		if (saw != null)
			Destroy(saw.gameObject);

		if (logicFiber != null)
			logicFiber.Terminate();

		if (particleSystem != null)
			particleSystem.Stop();

		GameSettings.killTriggerOffset = killTriggerOffset;
	}

	private void UpdateSounds(Player player)
	{
		// During the countdown the best height is used; otherwise the player's current y is used.
		float height = (player.State == Player.States.CountingDown ? player.BestHeightInWorldPos : player.transform.position.y);
		float distanceToKillTrigger = height - yPosition;
		// Closeness in 0..1: a gap of 0 or less gives 1, a gap of 9 gives 0.5, and 18 or more
		// gives 0.
		float val = 1.0f - Mathf.Clamp01(distanceToKillTrigger / 18);
		saw.volume = SawVolume.Evaluate(val);
		float drumsVol = Mathf.Max(agressiveVolume, DrumsVolume.Evaluate(val));
		// Aggressive volume pulls the music curve's input toward 0.
		float musicVol = DrumsVsMusicVolume.Evaluate(val * (1.0f - agressiveVolume));

		if (Game.Instance.ActiveMapLevelSession.TimeIsUp)
		{
			// Eases timeUpVolume toward 1 by half the frame time each frame, then uses it to blend
			// the drums to full and the music to silence.
			timeUpVolume = Mathf.Lerp(timeUpVolume, 1.0f, Time.deltaTime * 0.5f);
			drumsVol = Mathf.Lerp(drumsVol, 1.0f, timeUpVolume);
			musicVol = Mathf.Lerp(musicVol, 0.0f, timeUpVolume);
		}

		// Drums are heard only while the player is counting down.
		if (player.State == Player.States.CountingDown)
		{
			drums.volume = drumsVol;
		}
		else
		{
			drums.volume = 0;
		}

		Director.Instance.BackgroundMusic.volume = musicVol;

		float shake = ShakeCurve.Evaluate(val);
		// Shakes of 0.2 or less are ignored; stronger ones are applied at 1.3 times.
		if (shake > 0.2f)
		{
			GameEssientials.GameCamera.Shake = shake * 1.3f;
			GameEssientials.GameCamera.ShakeFadeSpeed = 1;
		}
	}

	void PlayTikiAnimations()
	{
		if (tikiAnimationsStarted)
		{
			return;
		}

		tikiAnimationsStarted = true;
	}
	
	void RotateWheels()
	{
	}
	
	bool IsCrazy()
	{
		if (Player.Instance == null)
		{
			return false;
		}

		// With UseCrazyHeight set, crazy mode starts when the best height reaches CrazyHeight (300
		// by default); otherwise it starts when timePlayed passes CrazyDuration (30 by default).
		return DefaultProperties.UseCrazyHeight ? (Player.Instance.BestHeight >= DefaultProperties.CrazyHeight) : (timePlayed > DefaultProperties.CrazyDuration);
	}

	float timePlayed;

	float agressiveVolume;
	float timeUpVolume;

	void Update ()
	{
		PlayTikiAnimations();

		Player p = Player.Instance;

		RotateWheels();

		// Below 10 units the trigger is moved aside and the rest of Update is skipped: no logic
		// step, no movement, no sounds and no hit check.
		if(Player.Instance.BestHeightInWorldPos < 10f)
		{
			transform.position = new Vector3(1000, 0, 0);
			return;
		}

		Variations newVariation = (Variations)DefaultProperties.Variation;
		// A changed setting replaces the fiber, so the new variation's coroutine starts from its
		// beginning.
		if (currentVariance != newVariation)
		{
			CreateLogic();
			currentVariance = newVariation;
		}

		// Stepped before the movement below, so this frame's Speed is the one applied.
		if (logicFiber != null)
			logicFiber.Step();

		yPosition += Speed * Time.deltaTime;
	
		float minDistance = GameEssientials.GameCamera.transform.position.y - offset; // If in the future we have a level too heigh player will die if you don't pass through the cliffs
		// The line never lags more than offset below the camera: with the camera at y 50 and
		// offset 11, it stays at 39 or higher.
		if(yPosition < minDistance)
		{
			yPosition = minDistance;
		}

		// Publishes the gap between the player's best height and the line every frame.
		GameSettings.killTriggerOffset = p.BestHeightInWorldPos - yPosition;

		Vector3 pp = p.transform.position;
		transform.position = new Vector3(pp.x, yPosition, 0);

		UpdateSounds(p);

		// The kill zone reaches one unit above the line.
		bool hit = pp.y < yPosition + 1;

		// Edge-triggered: staying in the zone does not call Death again until the player leaves
		// and re-enters it.
		if(hit && !lastHit && IsDeadly)
		{
			p.Death(Player.LevelEndReason.Titan, false, p.transform.position);
		}

		lastHit = hit;
	}

	/// <summary>
	/// Leaves the running fiber alone, so its next step may overwrite both values.
	/// </summary>
	public void ResetOffsetAndSpeed()
	{
		offset = DefaultProperties.StartOffset;
		Speed = 3.5f;
	}

	/// <summary>
	/// Off has no entry, so that setting leaves no fiber and Speed keeps its last value. The old
	/// fiber is terminated first so two coroutines never write Speed at once.
	/// </summary>
	private void CreateLogic()
	{
		if (variationToCode == null)
		{
			variationToCode = new Dictionary<Variations, Code>
			{
				{ Variations.Static, StaticLogic }, 
				{ Variations.MoveTwoSpeeds, MoveTwoSpeeds }, 
				{ Variations.Dynamic, Dynamic }
			};
		}

		if (logicFiber != null)
		{
			logicFiber.Terminate();
		}

		logicFiber = null;
		Code code = null;
		if(variationToCode.TryGetValue((Variations)DefaultProperties.Variation, out code))
		{
			logicFiber = new Fiber(code(), FiberBucket.Manual);
		}
	}

	private IEnumerator StaticLogic()
	{
		MapLevelSession levelSession = Game.Instance.ActiveMapLevelSession;

		// The line holds still with the wider EndOffset until the session's time runs out.
		offset = DefaultProperties.EndOffset;
		Speed = 0.0f;

		while (!levelSession.TimeIsUp)
		{
			yield return null;
		}
		
		// After a 1.5 s pause the line moves at 3.5, and over 0.8 s the camera gap narrows from
		// EndOffset to StartOffset (15 to 11 by default).
		yield return FiberHelper.Wait(1.5f);

		Speed = 3.5f;
		float every = 8.0f;
		float increase = 0.5f;
		
		float time = 0.0f;
		while (time < 0.8f)
		{
			offset = Mathf.Lerp(DefaultProperties.EndOffset, DefaultProperties.StartOffset, time / 0.8f);
			time += Time.deltaTime;
			yield return null;
		}

		time = 0.0f;

		// Set exactly here, because the last lerp step stops short of 1.
		offset = DefaultProperties.StartOffset;

		while (!levelSession.IsMissionComplete)
		{
			// Speeds up by 0.5 every 8 seconds, so after 16 seconds Speed is 4.5.
			Speed += (increase / every) * Time.deltaTime;
			yield return null;
		}

		Speed = 0.0f;
		// On completion the line stops and the allowed gap becomes four times EndOffset (60 by
		// default), letting it fall far behind the camera; the loop below keeps Speed at zero.
		offset = DefaultProperties.EndOffset * 4;

		while (true)
		{
			Speed = 0.0f;
			yield return null;
		}
	}

	/// <summary>
	/// Alternates slow and fast phases: by default 3.2 for 13 s, then 4.1 for 5 s, or the crazy
	/// values once IsCrazy holds. IsCrazy is checked separately for a phase's speed and for its
	/// length, so a flip between the two checks mixes the sets for that phase.
	/// </summary>
	IEnumerator MoveTwoSpeeds()
	{
		while (true)
		{
			Speed = IsCrazy() ? DefaultProperties.CrazySlowSpeed : DefaultProperties.SlowSpeed;
			yield return FiberHelper.Wait(IsCrazy() ? DefaultProperties.CrazySlowDuration : DefaultProperties.SlowDuration);
			Speed = IsCrazy() ? DefaultProperties.CrazyFastSpeed : DefaultProperties.FastSpeed;
			yield return FiberHelper.Wait(IsCrazy() ? DefaultProperties.CrazyFastDuration : DefaultProperties.FastDuration);
		}
	}

	private float NormalizedPosition
	{
		get
		{
			// The player's best height above the line as a share of offset: a gap of 5.5 with
			// offset 11 gives 0.5; gaps at or below zero give 0, and gaps beyond offset give 1.
			float height = Player.Instance.BestHeightInWorldPos - yPosition;
			return Mathf.Clamp01(height / offset);
		}
	}

	/// <summary>
	/// Each frame of the countdown steps the speed evaluator. When a random interval (6 to 14 s by
	/// default) runs out, a new one is drawn and AgressiveMode is yielded. The evaluator is stepped
	/// only on frames where the countdown is still running.
	/// </summary>
	IEnumerator Dynamic()
	{
		Fiber targetSpeedEvaluater = new Fiber(SpeedEvaluater(Player.Instance), FiberBucket.Manual);
		float nextAgressiveMode = Random.Range(DefaultProperties.DynamicNextAgressiveModeDurationMin, DefaultProperties.DynamicNextAgressiveModeDurationMax);

		while (true)
		{
			if (nextAgressiveMode > 0)
			{
				nextAgressiveMode -= Time.deltaTime;
				targetSpeedEvaluater.Step();
				yield return null;
			}
			else
			{
				nextAgressiveMode = Random.Range(DefaultProperties.DynamicNextAgressiveModeDurationMin, DefaultProperties.DynamicNextAgressiveModeDurationMax);
				yield return AgressiveMode();
			}
		}
	}

	IEnumerator AgressiveMode()
	{
		float timer = DefaultProperties.DynamicAgressiveModeDuration;
		while (timer > 0)
		{
			// Jumps between 13 when the player is more than 0.375 of offset above the line and 2
			// otherwise. The lerp factor of 25 times the frame time closes about 0.42 of the
			// remaining gap per frame at 60 frames per second.
			targetSpeed = NormalizedPosition > 0.375f ? 13.0f : 2.0f;
			Speed = Mathf.Lerp(Speed, targetSpeed, 25 * Time.deltaTime);
			timer -= Time.deltaTime;
			yield return null;
		}

		// Ends at 2, so SpeedEvaluater resumes from a slow speed.
		Speed = 2.0f;
	}

	/// <summary>
	/// Best height gained during the last sample period; HeightEvaluater writes it and
	/// SpeedEvaluater reads it.
	/// </summary>
	float heightIncreased;

	IEnumerator HeightEvaluater(Player player, float sampleFrequency)
	{
		float lastBestHeight = player.BestHeightInWorldPos;
		while (true)
		{
			// The first sample is 0, because lastBestHeight was taken just before.
			heightIncreased = player.BestHeightInWorldPos - lastBestHeight;
			lastBestHeight = player.BestHeightInWorldPos;
			
			yield return FiberHelper.Wait(sampleFrequency);
		}
	}

	IEnumerator SpeedEvaluater(Player player)
	{
		float waitTimer = 0;
		// Samples height gain over one-second periods for the grace window below.
		Fiber heightEvaluater = new Fiber(HeightEvaluater(player, 1.0f), FiberBucket.Manual);
		float lastBestHeight = player.BestHeightInWorldPos;
		while (true)
		{
			heightEvaluater.Step();

			float normPosition = NormalizedPosition;
			// The default target is the slow speed, halved when the player is more than 0.85 of
			// offset ahead.
			targetSpeed = normPosition > 0.85f ? DefaultProperties.DynamicSlowSpeed * 0.5f : DefaultProperties.DynamicSlowSpeed;
			
			// A climb of more than 0.25 units opens a grace window: 2 s if the last sample gained
			// more than 7 units, otherwise 0.5 s; a longer window already running is never
			// shortened.
			if (player.BestHeightInWorldPos > lastBestHeight + 0.25f)
			{
				lastBestHeight = player.BestHeightInWorldPos;
				waitTimer = Mathf.Max(waitTimer, heightIncreased > 7 ? DefaultProperties.DynamicTimeWindowToIncreaseHeightBeforeSpeedupGreater : DefaultProperties.DynamicTimeWindowToIncreaseHeightBeforeSpeedup);
			}
			else if (waitTimer > 0)
			{
				waitTimer -= Time.deltaTime;
			}
			else
			{
				// The line speeds up only after the player has stalled past the window, to
				// DynamicFastSpeed when the player is more than 0.65 of offset above it: a gap of
				// 8 with offset 11 gives 0.73, so 6 by default.
				targetSpeed = normPosition > 0.65f ? DefaultProperties.DynamicFastSpeed : DefaultProperties.DynamicSlowSpeed;
			}

			// Eases toward the target by twice the frame time each frame.
			Speed = Mathf.Lerp(Speed, targetSpeed, Time.deltaTime * 2);

			yield return null;
		}
	}
}
