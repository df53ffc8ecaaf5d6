/*
 * Value type holding one play session's totals: time, height and points, counts of items collected
 * and things jumped on, taps, and how and why the session ended.
 */
using UnityEngine;

/// <summary>
/// As a struct it is copied on assignment, so changes made to a copy never reach the original.
/// </summary>
public struct PlaySessionData{
 	public float		secondsPlayed;
	public float		bestHeight;
	public float		basePoints;
	public int			coinsCollected;
	public int			bestCoinCombo;
	public int			mysteryBoxesCollected;
	public int			retriesBought;
	public bool			continueShownBefore;
	public int			pausedCount;
	public int			driftersCollected;
	public int			magnetsCollected;
	public int			bouncersCollected;
	public int			rocketsCollected;
	public int			doubleStarsCollected;
	public int			birdsJumped;
	public int			slidesJumped;
	public int			bouncersJumped;
	public int			greenJumped;
	public int			orangeJumped;
	public int			redJumped;
	public int			parachutesJumped;
	public int			tikisDestroyed;
	public int			keysCollected;
	public int			taps;
	public int			s_taps;
	public float		speed;
	public int			deathModuleId;
	public bool			dailyChallengeCompleted;
	public bool			playerDidQuit;
	public Player.LevelEndReason endReason;
	public bool			gotNewHiScore;
}
