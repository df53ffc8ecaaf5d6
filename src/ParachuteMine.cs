/*
 * Drives a pooled mine that falls under a parachute. OnSpawned resets the parachute, velocity and
 * a random sway phase, and starts a manual fiber that Update steps. Update leaves the mine still
 * while it is more than 10 units above the player's best height. After that the mine sinks at
 * FloatVelocity, or at 15 units/s² once the parachute has been hit. Touching the mine kills the
 * player. Touching the intact parachute bounces the player, removes the parachute and fires an
 * event.
 */
using UnityEngine;

public class ParachuteMine : GameElementTraits
{
	public GameObject parachute;
	public GameObject mine;
	public Transform rotatePivot;
	public Transform mineRotatePivot;
	public const float FloatVelocity = 1.5f;
	public bool parachuteDestroyed;
	Vector3 velocity;
	Fibers.Fiber dangerFiber;
	float phase;
 
	void OnSpawned()
	{
		parachute.SetActiveRecursively(true);
		parachuteDestroyed = false;
		velocity = Vector3.zero;

		// A fiber left over from an earlier spawn is ended before the new one replaces it.
		if (dangerFiber != null)
		{
			dangerFiber.Terminate();
		}

		dangerFiber = new Fibers.Fiber(DangerLogic(), Fibers.FiberBucket.Manual);
		phase = UnityEngine.Random.value * Mathf.PI * 2;
	}

	void OnDespawned()
	{
		if (dangerFiber != null)
		{
			dangerFiber.Terminate();
		}
	}

	void MineHit(Collider collider)
	{
		Player player = collider.GetComponent<Player>();
		if (player == null)
		{
			return;
		}

		player.Death(Player.LevelEndReason.ParachuteMine, true, player.transform.position);
	}

	void ParachuteHit(Collider collider)
	{
		if (parachuteDestroyed)
		{
			return;
		}

		Player player = collider.GetComponent<Player>();
		if (player == null)
		{
			return;
		}

		player.ParachuteJumped();
		player.PlatformBounce(rotatePivot);

		Director.PrefabCache.SpawnPuff(rotatePivot.position);

		parachuteDestroyed = true;
		parachute.SetActiveRecursively(false);

		GameEventManager.Instance.FireGameEvent(GameEventType.ParachuteMineDestroyed);
	}

	void Update()
	{
		if (dangerFiber != null)
		{
			dangerFiber.Step();
		}

		// Returning here also freezes the sway phase until the player gets close.
		if (Player.Instance.BestHeightInWorldPos + 10f < GameElement.transform.position.y)
		{
			return;
		}

		velocity = parachuteDestroyed ? velocity + new Vector3(0, -15f, 0) * Time.deltaTime : new Vector3(0, -FloatVelocity, 0);
		GameElement.transform.position += velocity * Time.deltaTime;

		// sin(phase*2) tilts the parachute by up to 8 degrees about z and swings the mine by up to
		// 16 degrees about y.
		rotatePivot.localRotation = Quaternion.Euler(0, 0, Mathf.Sin(phase * 2) * 8);
		mineRotatePivot.localRotation = Quaternion.Euler(0, 16 * Mathf.Sin(phase * 2), 0);

		phase += Time.deltaTime;
	}

	System.Collections.IEnumerator DangerLogic()
	{
		// The danger indicator appears once the player's best height comes within 13 units below
		// the mine's spawn height.
		float targetHeight = GameElement.transform.position.y - 13f;
		while (Player.Instance.BestHeightInWorldPos < targetHeight)
		{
			yield return null;
		}

		int dangerIconID = GameEssientials.GameHUD.ShowDangerIndicator(1f, new Color(1f, 0.24705882f, 0.8117647f, 1f));
		// The hide call is given to the fiber as an OnExit action instead of being placed after
		// the loop.
		yield return new Fibers.Fiber.OnExit(() =>
		{
			GameEssientials.GameHUD.HideDangerIndicator(dangerIconID);
		});

		float timer = 1f;
		while (timer > 0)
		{
			Vector3 pos = GameElement.transform.position;
			// For one second the indicator keeps the mine's x and is pinned 16 units above the
			// camera.
			pos.y = GameEssientials.GameCamera.transform.position.y + 16f;
			GameEssientials.GameHUD.UpdateDangerIndicator(dangerIconID, pos);
			timer -= Time.deltaTime;
			yield return null;
		}
	}
}
