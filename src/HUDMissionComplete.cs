/*
 * Plays the mission-complete modal. Logic stops the clock, resets the layout, plays the sound and
 * spawn particles and pops in the title. It then runs NoBonus when time is up or the level has no
 * timer, runs Bonus otherwise, and ends the modal with 0. Bonus counts the remaining seconds up
 * while sweeping the clock to full, swaps the count for the bonus points, flies that label into
 * the score label and shows the final score. MoveClock and PopThings time themselves with
 * Director's real-time delta, while CountNumberLabel uses Time.deltaTime.
 */
using UnityEngine;
using System;
using Fibers;
using System.Collections;

public class HUDMissionComplete : View
{
	public Transform missionCompleteTextPivot;
	public AnimationCurve FadeInCurve;
	public Transform SpawnParticles;
	public Transform BonusParticles;

	public Transform scoreTextPivot;
	public UILabel scoreLabel;
	public UILabel secondsLabel;
	public AnimationCurve clockMoveCurve;
	public AnimationCurve secondsMoveCurve;

	public UILabel bonusLabel;
	public AnimationCurve ScoreLabelImpactCurve;

	public Transform secondsStart;
	public Transform secondsEnd;
	public AnimationCurve PopCurve;

	/// <summary>
	/// Bonus moves the seconds label toward the score label, so it is put back at its start
	/// position before each run.
	/// </summary>
	void Reset()
	{
		missionCompleteTextPivot.gameObject.SetActiveRecursively(true);
		scoreTextPivot.gameObject.SetActiveRecursively(false);

		secondsLabel.transform.localPosition = secondsStart.transform.localPosition;
	}

	public IEnumerator Logic(HUDTikiClock clock)
	{
		clock.Stop();

		Reset();

		Director.GameSounds.missionComplete.Play();
		Player.PlayParticleSystemsRecursively(SpawnParticles, true);

		yield return FiberAnimations.ScaleTransform(missionCompleteTextPivot, Vector3.zero, Vector3.one, FadeInCurve, 0.4f);

		MapLevelSession session = Game.Instance.ActiveMapLevelSession;
		if((session.TimeIsUp || !session.IsTimerAvailable))
		{
			yield return NoBonus(session, clock);
		}
		else
		{
			yield return Bonus(session, clock);
		}

		EndModal(0);
	}

	IEnumerator NoBonus(MapLevelSession session, HUDTikiClock clock)
	{
		yield return FiberHelper.Wait(1.5f);
		yield return FiberAnimations.ScaleTransform(missionCompleteTextPivot, Vector3.one, Vector3.zero, AnimationCurve.EaseInOut(0,0,1,1), 0.1f);
	}

	IEnumerator Bonus(MapLevelSession session, HUDTikiClock clock)
	{
		// Example: a limit of 60 and a time of 52.3 leave 7.7, which rounds up to 8. A zero or
		// negative result becomes 1, so the count and pops still run.
		float timeLeft = session.Level.timeLimit - session.Time;
		int secondsLeft = Mathf.CeilToInt(timeLeft);

		if(secondsLeft <= 0) { secondsLeft = 1; }

		int startScore		= session.BasePoints;
		int endScore 		= session.FullPoints;
		int deltaScore		= endScore-startScore;

		yield return FiberHelper.Wait(0.5f);

		yield return FiberAnimations.ScaleTransform(missionCompleteTextPivot, Vector3.one, Vector3.zero, AnimationCurve.EaseInOut(0,0,1,1), 0.1f);
		
		scoreTextPivot.gameObject.SetActiveRecursively(true);

		secondsLabel.text 							= string.Empty;
		bonusLabel.gameObject.active				= false;
        scoreLabel.text 							= PointsSystem.FormatScore(startScore);
		
		yield return FiberHelper.Compound
		(
            FiberAnimations.ScaleTransform(scoreTextPivot, Vector3.zero, Vector3.one, FadeInCurve, 0.4f),
			FiberAnimations.ScaleTransform(clock.pivot.transform, Vector3.zero, clock.pivot.transform.localScale, ScoreLabelImpactCurve, 0.4f )
		);

		// The clock sweeps from the used fraction of the time (for example 52.3 / 60 ≈ 0.87) up to
		// full.
		float startProgress = session.Time / session.Level.timeLimit;
		float endProgress = 1f;

		// Allows 0.1 s per second left, kept within 0.1..1 s: 8 seconds take 0.8 s and 30 seconds
		// take 1 s.
		float duration = Mathf.Clamp(secondsLeft * 0.1f, 0.1f, 1f);
		bonusLabel.gameObject.active = true;

		// All four run together for the same duration. The label reads like 8s x N, where N is the
		// per-second bonus constant.
		yield return FiberHelper.Compound
		(
			MoveClock(clock, startProgress, endProgress, duration, clockMoveCurve),
			CountNumberLabel(secondsLabel, 0, secondsLeft, duration, true, "{0}s x "+MapLevelSession.BONUS_POINTS_PER_SECOND.ToString()),
			PopThings(secondsLabel.transform, Vector3.zero, secondsLabel.transform.localScale, secondsLeft, duration, PopCurve),
			PopThings(clock.pivot.transform, Vector3.zero, clock.pivot.transform.localScale, secondsLeft, duration, PopCurve)
		);
		
		yield return FiberHelper.Wait(0.4f);

		Player.PlayParticleSystemsRecursively(BonusParticles, true);

		// The seconds label is reused to show the bonus, which is FullPoints minus BasePoints.
		secondsLabel.text 					= PointsSystem.FormatScore(deltaScore);
		bonusLabel.gameObject.active 		= false;

		yield return FiberHelper.Compound
		(
			FiberAnimations.ScaleTransform(secondsLabel.transform, Vector3.zero, secondsLabel.transform.localScale, ScoreLabelImpactCurve, 0.4f ),
			FiberAnimations.ScaleTransform(clock.pivot.transform, Vector3.zero, clock.pivot.transform.localScale, ScoreLabelImpactCurve, 0.4f )
		);

		yield return FiberHelper.Wait(0.35f);

		// Moves in world space from the label's current position to the score label's position.
		yield return FiberAnimations.MoveTransform(secondsLabel.transform, secondsLabel.transform.position, scoreLabel.transform.position, secondsMoveCurve, 0.3f);

		secondsLabel.gameObject.active = false;
		Player.PlayParticleSystemsRecursively(SpawnParticles, true);

		scoreLabel.text 				= PointsSystem.FormatScore(endScore);

		yield return FiberAnimations.ScaleTransform(scoreLabel.transform, Vector3.zero, scoreLabel.transform.localScale, ScoreLabelImpactCurve, 0.4f);
		yield return FiberHelper.Wait(0.5f);

		yield return FiberAnimations.ScaleTransform(scoreTextPivot, Vector3.one, Vector3.zero, AnimationCurve.EaseInOut(0,0,1,1), 0.1f);
	}

	IEnumerator MoveClock(HUDTikiClock clock, float source, float dest, float duration, AnimationCurve curve)
	{
		float timer = 0f;
		while(true)
		{
			float progress = Mathf.Clamp01(timer / duration);
			
			clock.Progress = Mathf.Lerp(source, dest, curve.Evaluate(progress));

			// The check comes after applying the value, so the final frame samples progress 1
			// before exiting.
			if(timer > duration)
			{
				break;
			}
			timer += Director.Instance.DeltaRealTime;

			yield return null;
		}
	}

	/// <summary>
	/// Samples the curve over 0..count instead of 0..1, so the curve's wrap mode decides how many
	/// pulses appear. The scale is snapped to dest at the end.
	/// </summary>
	IEnumerator PopThings(Transform transform, Vector3 source, Vector3 dest, int count, float duration, AnimationCurve curve )
	{
		float timer = 0f;
		while(true)
		{
			float progress = Mathf.Clamp01(timer / duration);

			transform.localScale = FiberAnimations.Lerp(source, dest, curve.Evaluate(count * progress));

			if(timer > duration)
			{
				break;
			}
			timer += Director.Instance.DeltaRealTime;

			yield return null;
		}
		transform.localScale = dest;
	}

	IEnumerator CountNumberLabel(UILabel label, int source, int dest, float duration, bool useThousandSeparator, string format)
	{
		// The exit action writes the formatted dest, so the label ends on the target value even if
		// the fiber stops early.
		yield return new Fiber.OnExit(delegate()
		{
			label.text = string.Format(format, (!useThousandSeparator ? dest.ToString() : PointsSystem.FormatScore(dest)));
		});

		float timer = 0f;
		while(true)
		{
			// Rounds up, so counting from 0 to 8 at 40% shows 4 (3.2 rounded up).
			int number = Mathf.CeilToInt(Mathf.Lerp(source, dest, Mathf.Clamp01(timer / duration)));

			label.text = string.Format(format, (!useThousandSeparator ? number.ToString() : PointsSystem.FormatScore(number)));

			if(timer > duration)
			{
				break;
			}

			timer += Time.deltaTime;

			yield return null;
		}
	}
}
