/*
 * Creates, on Awake, one Sound component per field on this GameObject, each holding a single
 * SoundData whose clip is loaded by name; only the two kill-trigger sounds loop. Other code plays
 * them through the public fields or through PlayEndStreak.
 */
using UnityEngine;

/// <summary>
/// The game's sound effects, one Sound each, playing the clip Resources/Sounds/&lt;field name&gt;.
/// </summary>
public class GameSounds : MonoBehaviour
{
	public Sound buyInShop;
	public Sound ContinueClick;
	public Sound fallingRock;
	public Sound hitByRock;
	public Sound killTriggerDrums;
	public Sound killTriggerSaw;
	public Sound landBird;
	public Sound landBouncer;
	public Sound landFallthrough;
	public Sound missionComplete;
	public Sound reachedOutpost;
	public Sound starReceived;
	public Sound tikiClockAlarm;
	public Sound tikiClockHurryUp;
	public Sound tikiClockTikTok;
	public Sound tikiReaction;
	public Sound endStreak;

	void Awake()
	{
		buyInShop = CreateSound("buyInShop");
		ContinueClick = CreateSound("ContinueClick");
		fallingRock = CreateSound("fallingRock");
		hitByRock = CreateSound("hitByRock");
		killTriggerDrums = CreateSound("killTriggerDrums", true);
		killTriggerSaw = CreateSound("killTriggerSaw", true);
		landBird = CreateSound("landBird");
		landBouncer = CreateSound("landBouncer");
		landFallthrough = CreateSound("landFallthrough");
		missionComplete = CreateSound("missionComplete");
		reachedOutpost = CreateSound("reachedOutpost");
		starReceived = CreateSound("starReceived");
		tikiClockAlarm = CreateSound("tikiClockAlarm");
		tikiClockHurryUp = CreateSound("tikiClockHurryUp");
		tikiClockTikTok = CreateSound("tikiClockTikTok");
		tikiReaction = CreateSound("tikiReaction");
		endStreak = CreateSound("endStreak");
	}

	public Sound CreateSound(string clipName, bool loop = false)
	{
		Sound sound = gameObject.AddComponent<Sound>();
		Sound.SoundData data = new Sound.SoundData();
		// Resources.Load yields null for a missing clip, which leaves a Sound with no clip rather
		// than failing here.
		data.Clip = (AudioClip)Resources.Load("Sounds/" + clipName, typeof(AudioClip));
		data.Loop = loop;
		sound.Sounds.Add(data);
		return sound;
	}

	// The longer the streak, the higher the pitch.
	public void PlayEndStreak(int comboMultiplier)
	{
		// Adds 0.1 per multiplier step, capped at 10: a multiplier of 3 passes 1.3, and any
		// multiplier of 10 or more passes 2.
		endStreak.Play(1f + 0.1f * Mathf.Min(comboMultiplier, 10));
	}
}
