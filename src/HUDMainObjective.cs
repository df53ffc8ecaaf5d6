/*
 * Shows the active mission's icon and progress text in the HUD. Update initializes once per enable
 * as soon as a session exists. After that, each change of MissionProgress refreshes the icon and
 * text. For event types other than None, HeightIncreased and SecondsPlayed, it also pops the pivot
 * with a glow and spawns a floating label at the player.
 */
using UnityEngine;
using Fibers;
using System.Collections;

public class HUDMainObjective : MonoBehaviour
{
	public Transform pivot;
	public AnimationCurve PopCurve;
	public UILabel progressLabel;
	public TextureQuad icon;
	public UISprite glow;
	public AnimationCurve glowCurve;
	public GameObject node;

	bool isInitialized;
	float lastProgress;

	Fiber fiber;

	void OnEnable()
	{
		// Forces Initialize to run again after a re-enable, which resets lastProgress and creates
		// a new fiber.
		isInitialized = false;
	}

	void OnDisable()
	{
		if(fiber != null)
		{
			fiber.Terminate();
		}
	}

	public bool ShowEventType(GameEventType gameEventType)
	{
		if(gameEventType == GameEventType.None)
			return false;
		if(gameEventType == GameEventType.HeightIncreased)
			return false;
		if(gameEventType == GameEventType.SecondsPlayed)
			return false;
		return true;
	}

	void Update()
	{
		MapLevelSession session = Game.Instance.ActiveMapLevelSession;

		Initialize(session);

		// Initialize sets lastProgress to 0, so progress that is already nonzero on the first
		// frame triggers one refresh and pop.
		if(session != null && session.MissionProgress != lastProgress)
		{
			icon.SetTexture( session.GetMissionTexture() );
			progressLabel.text = session.MissionProgressString;

			if(ShowEventType(session.MainEventType))
			{
				fiber.Start(Animate());
				Director.PrefabCache.InstantiateFloatingLabel(session.MainProgress.ToString(),Player.Instance.transform.position);
			}

			lastProgress = session.MissionProgress;
		}
	}

	void Initialize(MapLevelSession session)
	{
		if(isInitialized || session == null) 
			return;

		isInitialized = true;
		lastProgress = 0;

        progressLabel.text = session.MissionProgressString;
		icon.SetTexture( session.GetMissionTexture() );
		glow.gameObject.active = false;

		fiber = new Fiber(FiberBucket.Update);
	}

	IEnumerator Animate()
	{
		float duration = 0.5f;
		// The glow gets a random roll of 0..360 degrees on each pop.
		glow.transform.localRotation = Quaternion.Euler(0, 0, Random.value * 360f);
		yield return FiberHelper.Compound
		(
			FiberAnimations.ColorUISpriteWithDisable(glow, new Color(1,1,1,0f), new Color(1,1,1,1), glowCurve, duration),
			FiberAnimations.ScaleTransform(pivot, Vector3.zero, Vector3.one, PopCurve, duration)
		);
	}
}
