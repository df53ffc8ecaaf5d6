/*
 * Collectible feather that drifts down in a sideways sine swing whose width is picked again at
 * random every half cycle. It only moves once the player's best height comes within ten units
 * below it. When a player touches it, it fires a collection event, hides its visual, spawns a
 * pickup effect and despawns itself one second later. OnSpawned and OnDespawned reset the pooled
 * state and stop its fibers.
 */
using UnityEngine;
using Fibers;

public class TukaFeather : GameElementTraits
{
	/// <summary>
	/// The swing width is drawn from this range. The gizmo draws lines at ±MaxAmplitude, which is
	/// the widest the swing can reach.
	/// </summary>
	static float MinAmplitude = 2f;
	static float MaxAmplitude = 5f;

	public Transform FeatherPivot;
	public float FloatSpeed = 6f;
	public float Velocity;
	public AnimationCurve YVelocity;

	bool isCollected;

	float currentAmplitude = 0f;
	float phase;
	float amplitudePhase;

	Vector3 velocity;
	Fiber windFiber;
	Vector3 windForce;

	Fiber collectFiber;

	public override void HandleDrawGizmoSelected()
	{
		Gizmos.color = new Color(1f,1f,0,.5f);

		Gizmos.DrawLine(transform.position + new Vector3(-MaxAmplitude, -10f, 0), transform.position + new Vector3(-MaxAmplitude, 10f, 0));
		Gizmos.DrawLine(transform.position + new Vector3(MaxAmplitude, -10f, 0), transform.position + new Vector3(MaxAmplitude, 10f, 0));
	}

	void OnSpawned()
	{
		// A random start phase keeps feathers spawned together from swinging in step.
		phase = Random.value * Mathf.PI * 2f;
		amplitudePhase = phase;

		isCollected = false;
		GetNextAmplitude();

		if (windFiber != null)
		{
			windFiber.Terminate();
		}
		windFiber = new Fiber(WindLogic());

		velocity = new Vector3(0, -1f, 0);
		windForce = new Vector3(0f, 0f, 0f);
	}

	void OnDespawned()
	{
		if (windFiber != null)
		{
			windFiber.Terminate();
		}
		windFiber = null;

		if (collectFiber != null)
		{
			collectFiber.Terminate();
			collectFiber = null;
		}
	}

	void GetNextAmplitude()
	{
		currentAmplitude = Random.Range(MinAmplitude, MaxAmplitude);
	}

	void Update()
	{
		// Until OnSpawned has run, the amplitude is zero, which would make the phase step below
		// divide by zero.
		if(currentAmplitude == 0)
		{
			GetNextAmplitude();
		}

		if(isCollected)
		{
			return;
		}

		// The feather stays frozen while it is more than ten units above the player's best height.
		if(Player.Instance.BestHeightInWorldPos + 10f < GameElement.transform.position.y)
		{
			return;
		}

		// Dividing by the amplitude keeps the top sideways speed at FloatSpeed whatever the width.
		// x = A·sin(phase) moves at A·cos(phase)·FloatSpeed/A, so at most 6 units/s with the
		// default.
		float deltaAmplitudePhase = Time.deltaTime * FloatSpeed / currentAmplitude;
		phase += deltaAmplitudePhase;

		amplitudePhase += deltaAmplitudePhase;
		// Every π of phase, that is every half swing, a new width is drawn, so successive swings
		// vary.
		if(amplitudePhase > Mathf.PI)
		{
			amplitudePhase -= Mathf.PI;
			GetNextAmplitude();
		}

		Vector3 newPos = GameElement.transform.position;

		// The curve is read over [0, π) offset by a quarter cycle, so the fall speed changes with
		// the swing. Scaling by Velocity and deltaTime gives a per-frame downward step.
		float yVelocity = -YVelocity.Evaluate((phase + (Mathf.PI / 2f)) % Mathf.PI) * Velocity * Time.deltaTime;
		if(float.IsNaN(yVelocity)) 
		{
			yVelocity = 0;
		}

		newPos.y += yVelocity;
		// x is set outright, not added to, so the feather swings around world x = 0 and not around
		// its spawn x.
		newPos.x = Mathf.Sin(phase) * currentAmplitude;

		GameElement.transform.position = newPos;

		FeatherPivot.localRotation = Quaternion.Euler(0,0,Mathf.Sin(phase) * 40f);
	}

	void Update_egr()
	{
		if(Player.Instance.BestHeightInWorldPos + 10f < GameElement.transform.position.y)
		{
			return;
		}

		phase += Time.deltaTime * 1f;
		windForce.x = Mathf.Sin(phase * 4f) * 3f;
		windForce.y = Mathf.Abs(Mathf.Cos(phase)) * -.5f;

		velocity.x *= 0.99f;
		velocity += windForce * Time.deltaTime;

		GameElement.transform.position += velocity * Time.deltaTime;

		FeatherPivot.localRotation = Quaternion.Euler(0,0,-velocity.x * 5f);
	}

	System.Collections.IEnumerator WindLogic() {

		yield break;

	}

	void Hit(Collider collider)
	{
		Collect(collider.GetComponent<Player>());
	}

	public void Collect(Player player)
	{
		// Touches after the first collection are ignored, so the event fires only once for each
		// spawn.
		if(isCollected)
		{
			return;
		}

		// Colliders without a Player component leave the feather uncollected.
		if(player == null)
		{
			return;
		}

		isCollected = true;

		collectFiber = new Fiber(Pickup());

		GameEventManager.Instance.FireGameEvent(GameEventType.TukaFeatherCollected);
	}

	System.Collections.IEnumerator Pickup()
	{
		FeatherPivot.gameObject.SetActiveRecursively(false);
		Director.PrefabCache.SpawnTukaFeatherPickupEffect(transform.position);

		yield return FiberHelper.Wait(1f);

		GameElement.Despawn();
	}

	public bool IsCollected
	{
		get { return isCollected; }
	}
}
