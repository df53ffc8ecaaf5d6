/*
 * Runs a timed fever phase: StartFever fires an event and starts a three-second countdown that
 * Update ticks down, and game speed is read from a curve over the elapsed fraction.
 */
using UnityEngine;

public class FeverModeLogic : MonoBehaviour
{
	private static float feverDuration = 3f;

	public AnimationCurve GameSpeedCurve;

	private float timer;
	private bool isActive;

	private bool isStarted;

	void OnEnabled()
	{
		// Update calls this every frame, so this flag makes the reset run only once until
		// OnDisable clears it.
		if (isStarted)
			return;
		isStarted = true;
		timer = 0;
		isActive = false;
	}

	void OnDisable()
	{
		isStarted = false;
		UICamera.CustomFadeColor = null;
		if (Director.Instance != null && Director.Instance.BackgroundMusic != null) {
			Director.Instance.BackgroundMusic.pitch = 1f;
		}
	}

	public void StartFever()
	{
		if (isActive)
			return;
		GameEventManager.Instance.FireGameEvent(GameEventType.FeverModeActivated);
		timer = feverDuration;

		isActive = true;
	}

	public bool IsActive { get { return isActive; } }

	public float Timer { get { return timer; } }
	
	/// <summary>
	/// Rises from 0 at the start to 1 at expiry; with 1.5 seconds left it gives 0.5.
	/// </summary>
	public float NormalizedTimer { get { return 1f - Mathf.Clamp01(timer / feverDuration); } }
	
	public float GetGameSpeed { get { return this.GameSpeedCurve.Evaluate( NormalizedTimer ); } }

	void Update()
	{
		OnEnabled();
		if (timer > 0f)
			timer -= Time.deltaTime;
		else
			isActive = false;
	}
}
