using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fibers;

public class BallCage: GameElementTraits
{ 
	public Character character;
	
	public Transform cage;
	public Transform blowUpParticleEffect;
	public GameObject CollisionBox;
	public Transform Lock;
	
	/// <summary>
	/// Puts a pooled cage back to its locked state: it picks the character's look from the level's
	/// unlock id, or a random one if that id is empty, turns the cage, collision box and lock back
	/// on, and stops any hit sequence still running from the last use.
	/// </summary>
	void OnSpawned()
	{
		string customizationId = Game.Instance.ActiveMapLevelSession.Level.CharacterIdToUnlock;
		if(string.IsNullOrEmpty(customizationId))
		{
			character.ApplyRandomCustomization();
		}
		else
		{
			character.ApplyCustomizationByPresetID(customizationId);
		}
		
		NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("Ball"));
		
		cage.gameObject.SetActiveRecursively(true);
		
		CollisionBox.SetActiveRecursively(true);
		Lock.gameObject.SetActiveRecursively(true);
		isFreed = false;
		
		if(hitFiber != null)
			hitFiber.Terminate();
		
		character.lookRandomly = true;
		character.RandomLookAt(false);
		hitFiber = null;
	}
	
	void OnDespawned()
	{
		if(hitFiber != null)
			hitFiber.Terminate();
	}
	
	void Hit(Collider collider)
	{
		if(isFreed)
			return;
		
		var player = collider.GetComponent<Player>();
		if(player == null)
			return;

		// Any player hit starts HitLogic through the setter, even with zero keys, and that still
		// ends the mission when this level's main event is not a cage opening.
		IsFreed = player.SessionData.keysCollected>0;
	}
	
	bool isFreed = false;
	public bool IsFreed
	{
		get { return isFreed; }
		set
		{
			// A fiber that is still running for the same value is left alone, so repeated hits do
			// not restart it.
			if(hitFiber != null && isFreed == value && !hitFiber.IsTerminated)
				return;
			
			isFreed = value;
			if(hitFiber != null)
				hitFiber.Terminate();
			hitFiber = new Fiber(HitLogic());
		}
	}
	
	Fiber hitFiber;
	IEnumerator HitLogic()
	{
		if(Game.Instance.ActiveMapLevelSession.MainEventType != GameEventType.BallCageOpened)
		{
			Player.Instance.Death(Player.LevelEndReason.MissionFailed, false, transform.position);
			yield break;
		}

		if(!isFreed)
			yield break;

		GameEventManager.Instance.FireGameEvent(GameEventType.BallCageOpened);
		yield return UnlockLogic(Player.Instance.transform.position);
	}
	
	public IEnumerator UnlockLogic(Vector3 lookPos)
	{
		CollisionBox.SetActiveRecursively(false);
		cage.gameObject.SetActiveRecursively(false);
		
		Player.PlayParticleSystemsRecursively(blowUpParticleEffect, true);
		Director.PrefabCache.SpawnPuff(blowUpParticleEffect.position);
		
		character.lookRandomly = false;
		character.PlayStopStrokeAnimation();

		yield return BounceLock(Lock.transform, lookPos);		

		Lock.gameObject.SetActiveRecursively(false);
	}
	
	IEnumerator BounceLock(Transform transform, Vector3 hitPosition)
	{
		Vector3 initPos = transform.position;
		Quaternion initRot = transform.rotation;
		
		// Yields an exit callback that puts the lock back at its starting pose when the fiber
		// ends.
		yield return new Fiber.OnExit(()=>{
			transform.position = initPos;
			transform.rotation = initRot;
		});
		
		// Throws the lock away from the hit, so a lock at x 3 hit from x 1 gives sign 1, drifts
		// right at 2 units per second and turns clockwise.
		float sign = Mathf.Sign(transform.position.x - hitPosition.x);
		
		Vector3 move = Vector3.zero;
		move.x = sign *2f;
		move.y = 20;
		// Starting at 20 up with 60 of gravity, the lock peaks after a third of a second about 3.3
		// units higher, then falls until it is 15 below the hit point.
		while(transform.position.y > hitPosition.y - 15)
		{
			transform.position += move * Time.deltaTime;
			move.y -= 60 * Time.deltaTime;
			transform.RotateAround(CollisionBox.collider.bounds.center, Vector3.forward, -sign*140*Time.deltaTime);
			yield return 0;
		}
	}
}
