/*
 * Gates a button behind a real-time countdown: clicks reach the receiver through SendMessage only
 * after the duration set by Configure runs out. A click during the block shows the timer view for
 * two seconds instead. Configure, Update and ButtonClicked all switch views through UpdateButtons,
 * which turns on exactly one of the two views.
 */
using System;
using UnityEngine;

public class ButtonWithBlockingTimer : MonoBehaviour
{
	private const float timerShownForSecondsWhenButtonPressed = 2f;

	public GameObject normal;

	public UISprite normalCheckmark;

	public GameObject timer;

	public UILabel timerLabel;

	public GameObject receiver;

	public string methodName;

	private float realTimeWhenConfigured;

	private float timerBlocksForSeconds;

	private float realTimeWhenTimerShown;

	private float RemainingSecondsWithTimerBlock
	{
		get
		{
			float secondsSinceConfigured = Time.realtimeSinceStartup - realTimeWhenConfigured;
			return timerBlocksForSeconds - secondsSinceConfigured;
		}
	}

	private float RemainingSecondsWithTimerShown
	{
		get
		{
			float secondsSinceTimerShown = Time.realtimeSinceStartup - realTimeWhenTimerShown;
			return timerShownForSecondsWhenButtonPressed - secondsSinceTimerShown;
		}
	}

	private bool NormalCheckmarkEnabled => RemainingSecondsWithTimerBlock > 0f;

	public void Configure(float timerBlocksForSeconds)
	{
		this.timerBlocksForSeconds = timerBlocksForSeconds;
		realTimeWhenConfigured = Time.realtimeSinceStartup;
		UpdateButtons();
	}

	private void UpdateButtons()
	{
		// The normal view returns once the block has ended or the two-second display has lapsed.
		bool showNormal = RemainingSecondsWithTimerBlock <= 0f || RemainingSecondsWithTimerShown <= 0f;
		timer.SetActiveRecursively(!showNormal);
		normal.SetActiveRecursively(showNormal);
		if (normalCheckmark != null)
		{
			// The checkmark appears only on the normal view while the block is still running.
			normalCheckmark.gameObject.SetActiveRecursively(showNormal && NormalCheckmarkEnabled);
		}
	}

	private void Update()
	{
		if (timer.active)
		{
			TimeSpan timeSpan = TimeSpan.FromSeconds(RemainingSecondsWithTimerBlock);
			// Shows the remaining block time as minutes and seconds, so 75.4 seconds reads
			// "01:15".
			timerLabel.text = $"{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}";
			if (RemainingSecondsWithTimerBlock <= 0f || RemainingSecondsWithTimerShown <= 0f)
			{
				UpdateButtons();
			}
		}
	}

	private void ButtonClicked(UIEvent e)
	{
		if (RemainingSecondsWithTimerBlock <= 0f)
		{
			if (receiver != null && !string.IsNullOrEmpty(methodName))
			{
				receiver.SendMessage(methodName, e);
			}
		}
		else if (RemainingSecondsWithTimerShown <= 0f)
		{
			// The display restarts only once the earlier one has lapsed, so repeated clicks don't
			// extend it.
			realTimeWhenTimerShown = Time.realtimeSinceStartup;
			UpdateButtons();
		}
	}
}
