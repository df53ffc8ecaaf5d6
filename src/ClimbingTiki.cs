/*
 * Drives an enemy that climbs up one side of the level, leaps across to the other side, and
 * repeats until the player smacks it or it ends up too far from the player vertically. Its
 * movement is a coroutine run on a Fiber that Update steps by hand, so nothing moves during the
 * first five frames after spawning or before the player comes near. Smack starts a knock-off
 * animation on that same fiber, which flings the element away and then despawns it. OnSpawned
 * creates the fiber and resets the per-spawn flags, so it must run before Update does any work.
 */
using System.Collections;
using Fibers;
using UnityEngine;

public class ClimbingTiki : GameElementTraits {
	#region constants
	/// <summary>
	/// Half the playable width in world units; the climbing walls sit at world x = ±7.5.
	/// </summary>
	const float LevelWidthHalf = 7.5f;
	#endregion
	#region Exposed
	public Transform Tiki = null;
	public GameObject ClimbingPivot = null;
	public Animation ClimbingAnimation = null;
	public GameObject JumpingPivot = null;
	public AnimationCurve JumpCurve = null;
	public AnimationCurve JumpCurveY = null;
	public GameObject CollisionBox = null;

	public float MoveSpeed = 2.0f;
	public float JumpDuration = 0.65f;
	#endregion
	
	#region local variables
	Fiber logicFiber = null;
	private bool isSmacked;
	bool hasBeenSeen = false;  //can be seen when bew activated - and when is onscreen
	/// <summary>
	/// Counts Update calls since the last spawn; the logic waits until this reaches 5.
	/// </summary>
	int frameCount = 0;

	#endregion
	
	#region Unity lifecycle

	private void OnSpawned()
	{
		// A fresh fiber is made on every spawn; Update steps it, and OnDespawned terminates and
		// drops it.
		logicFiber = new Fiber( Logic(), FiberBucket.Manual);
		ClimbingAnimation.Play( "climbing");
		
		isSmacked = false;
		hasBeenSeen = false;
		frameCount = 0;
	}
	
	private void OnDespawned()
	{
		if (logicFiber != null)
			logicFiber.Terminate();
		logicFiber = null;
	}
	
	private void Update()
	{
		if (GameElement == null || GameElement.IsSpawned == false){
			return;
		}
			
        // Skips the first five Update calls after each spawn, so no distance checks or movement
        // happen until then.
        if (this.frameCount < 5)
        {
            this.frameCount++;
            return;
        }
 
       // Height above a point 12 units over the player. Example: tiki at y = 110 and player at y =
       // 100 gives yDiff = -2.
       float yDiff = this.transform.position.y  - (Player.Instance.transform.position.y + 12.0f);
		
		Vector3 testPosition = this.transform.position;
        Debug.DrawLine( testPosition, new Vector3( testPosition.x + 30.0f, testPosition.y, testPosition.z));
        
        if ( this.hasBeenSeen == false )
        {
            // It counts as seen once it is less than 5 above that point, so yDiff = -2 qualifies;
            // until then the logic is never stepped.
            if (yDiff < 5.0f)
            {
                this.hasBeenSeen = true;
            }
        }
        else
        {
            // Once seen, it despawns when more than 10 above or more than 30 below the reference
            // point; otherwise the fiber advances one step.
            if (yDiff > 10.0f || yDiff < -30.0f)
            {
                if (this.GameElement != null)
                {
                    this.GameElement.Despawn();
                }
            }
            else
            {
                if ( logicFiber != null )
                    logicFiber.Step();
            }
        }
	}
	#endregion
	
	// first climb up to right of the tree, then jump to the left of the tree
	IEnumerator Logic()
	{
		// Both pose pivots start hidden, and Climb and Jump each show their own only while
		// running. The collision box is turned back on here because AnimateSmack turns it off.
		ClimbingPivot.SetActiveRecursively(false);
		JumpingPivot.SetActiveRecursively(false);
		CollisionBox.SetActiveRecursively(true);
		
		// The starting side comes from the spawn x: a positive x means it climbs the right wall
		// first.
		bool rightCliff = transform.position.x > 0;
		while (true) {
			// Each climb lasts a random 1 to 3 seconds, then the jump lands on the opposite side,
			// which becomes the next climbing side.
			yield return Climb(rightCliff, UnityEngine.Random.Range(1.0f, 3.0f) );
			yield return Jump(!rightCliff, JumpDuration);
			rightCliff = !rightCliff;
		}
	}
	
	IEnumerator Climb(bool rightCliff, float duration)
	{
		ClimbingPivot.SetActiveRecursively(true);
		// Mirrors the sprite to face its wall and pins the tiki child to world x = ±7.5, converted
		// into this object's local space.
		Tiki.transform.localScale = new Vector3(rightCliff ? -1 : 1, 1, 1);
		Vector3 localTikiPosition = transform.InverseTransformPoint( rightCliff ? LevelWidthHalf : -LevelWidthHalf, 0, 0);
		Tiki.localPosition = new Vector3(localTikiPosition.x,0,0);
		// Rises at MoveSpeed units per second; for example, 2 units/s for 1.5 s climbs 3 units.
		while (duration > 0) {
			transform.position += new Vector3(0, MoveSpeed, 0) * Time.deltaTime;
			duration -= Time.deltaTime;
			yield return null;
		}
		ClimbingPivot.SetActiveRecursively(false);
	}
	
	IEnumerator Jump(bool toRight, float duration)
	{
		JumpingPivot.SetActiveRecursively(true);
		Tiki.transform.localScale = new Vector3(toRight ? 1 : -1, 1, 1);
		
		// The jump starts at the wall being left (±7.5) and lands at ±6.429188 on the other side,
		// both in local space with y and z zeroed.
		Vector3 sourcePosition = transform.InverseTransformPoint( toRight ? -LevelWidthHalf : LevelWidthHalf, 0, 0);
		Vector3 destPosition = transform.InverseTransformPoint( toRight ? 6.429188f : -6.429188f, 0, 0);		
		
		sourcePosition.y = sourcePosition.z = 0;
		destPosition.y = destPosition.z = 0;

		Vector3 sourceTangent = sourcePosition;
		sourceTangent.y += 2.00f;
		sourceTangent.x += toRight ? 3 : -3;
		Vector3 destTangent = destPosition;
		destTangent.y += 2.00f;
		destTangent.x += toRight ? -7 : 7;

		float timer = 0;
		while (true) {
			float amount = Mathf.Clamp01(timer / duration);
			// Horizontal progress follows JumpCurve between source and destination, and the local
			// height comes straight from JumpCurveY. Meanwhile the whole element sinks 2 units per
			// second.
			Tiki.localPosition = new Vector3(sourcePosition.x + (destPosition.x - sourcePosition.x) * JumpCurve.Evaluate(amount), JumpCurveY.Evaluate(amount), 0);
			transform.position += new Vector3(0, -2.0f * Time.deltaTime, 0);
			// The loop breaks only after a frame in which timer has passed duration, so the last
			// pose uses amount clamped to 1, which is the curves' end value.
			if (timer > duration)
				break;
			timer += Time.deltaTime;
			yield return null;
		}
		JumpingPivot.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Evaluates a one-dimensional cubic Bézier with control values x0, tangent0, tangent1 and x1
	/// at mu in 0..1; mu = 0 gives x0 and mu = 1 gives x1.
	/// </summary>
	float Interpolate(float mu, float x0, float x1, float tangent0, float tangent1) {
		float mu2 = 1 - mu;
		return x0 * mu2 * mu2 * mu2 + 3 * tangent0 * (mu2 * mu2) * mu + 3 * tangent1 * mu2 * mu * mu + x1 * mu * mu * mu;
	}
	
	Vector3 Interpolate(float mu, Vector3 p0, Vector3 p1, Vector3 tangent0, Vector3 tangent1) {
		float x = Interpolate(mu, p0.x, p1.x, tangent0.x, tangent1.x);
		float y = Interpolate(mu, p0.y, p1.y, tangent0.y, tangent1.y);
		return new Vector3(x, y, 0);
	}
	
	IEnumerator AnimateSmack(Vector3 hitPosition)
	{
		// Saves the pose so that the registered OnExit action can put the position and rotation
		// back when the fiber leaves this routine.
		Vector3 initPos = transform.position;
		Quaternion initRot = transform.rotation;
		CollisionBox.SetActiveRecursively(false);
		yield return new Fiber.OnExit(() =>
		                              {
			transform.position = initPos;
			transform.rotation = initRot;
		});
		
		// Flies away from the hit point at 5 units/s sideways, starting at 20 units/s upward with
		// 80 units/s² of gravity. It peaks after 0.25 s about 2.5 units up while spinning 40° per
		// second around the collider centre.
		float sign = Mathf.Sign(transform.position.x - hitPosition.x);
		Vector3 move = Vector3.zero;
		move.x = sign * 5;
		move.y = 20;
		// Ends once it is 15 units below the hit height, then despawns.
		while (transform.position.y > hitPosition.y - 15)
		{
			transform.position += move * Time.deltaTime;
			move.y -= 80 * Time.deltaTime;
			
			transform.RotateAround(CollisionBox.collider.bounds.center, Vector3.forward, -sign * 40 * Time.deltaTime);
			yield return 0;
		}
		this.GameElement.Despawn();
	}

	void Hit(Collider collider)
	{
		Smack(collider.GetComponent<Player>(), true);
	}
	
	public bool IsSmacked { get { return isSmacked; } }

	/// <summary>
	/// Ignores non-player hits and repeat smacks; the flag stays set until the next OnSpawned.
	/// </summary>
	public void Smack(Player player, bool showSmack)
	{
		if (player == null)
			return;
	
		if (this.isSmacked == true)
			return;
		
		this.isSmacked = true;
		
		// The knock-off runs on the logic fiber, so it too advances only while Update steps that
		// fiber.
		logicFiber.Start(AnimateSmack(player.transform.position));
		
		player.ResetPowerJump();
		player.DoSmack(Tiki.transform);
		
		// Effects spawn half a unit up in the tiki child's local space.
		Vector3 childPoint = Tiki.TransformPoint(new Vector3(0,0.5f,0));
		if (showSmack) {
			Director.PrefabCache.SpawnSmack(childPoint);
		}
		
		
		Director.GameSounds.tikiReaction.Play();
		Director.PrefabCache.SpawnPuff(childPoint);
		GameEventManager.Instance.FireGameEvent(GameEventType.ClimbingTikiSmacked);
	}
}
