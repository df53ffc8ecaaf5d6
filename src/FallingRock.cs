/*
 * Moves a rock down each frame with easing speed and shakes the camera according to how near it
 * is. It kills the player on contact unless a rocket is active, in which case the rock is removed
 * instead.
 */
using UnityEngine;

public class FallingRock : GameElementTraits
{
	public ParticleSystem particles;
	
	private float speed = 0f;
	private float acceleration = 0.5f;
	private float maxSpeed = 10.0f;

	#region Unity Lifecycle Methods
	void OnSpawned()
	{
		particles.Clear();
		particles.Play();
		speed = 0;
		Director.GameSounds.fallingRock.Play();
	}
	
	private void OnDespawned()
	{
		particles.Stop();
	}
	#endregion

	public override void DespawnedByKillTrigger()
	{
		// A survived rock is counted only if the player is still alive when the kill trigger
		// removes the rock.
		if (!Player.Instance.IsDead)
			GameEventManager.Instance.FireGameEvent(GameEventType.SurviveRock);
	}

	void OnTriggerEnter(Collider other) {
		Player player = other.gameObject.GetComponent<Player>();
		if (player != null) {
			Director.GameSounds.hitByRock.Play();
			if( player.rocketLogic.IsActive == true )
			{
				Director.PrefabCache.SpawnPuff(this.transform.position);
				Director.GameElementCache.Despawn( this.GameElement );
			}
			else
			{
				player.Death(Player.LevelEndReason.Rock, true, transform.position);
			}
		}
	}

	void Update() {
		if( GameEssientials.Instance == null )
			return;
		
		// Speed closes half the gap to maxSpeed per second. Example: from 0 with a 0.02 s frame,
		// it gains 0.1.
		speed += (maxSpeed - speed) * Time.deltaTime * this.acceleration;
		this.GameElement.transform.position -= new Vector3(0.0f, speed * Time.deltaTime, 0.0f);
		
		Vector3 distanceToCamera = this.transform.position - GameEssientials.GameCamera.transform.position;
		distanceToCamera.z = 0; //we just don't want this to matter...
		
		// Shake falls off with planar distance: 5 units gives factor 0.8 and shake 0.64, and 25
		// units or more gives no shake.
		float factor = Mathf.Max(1.0f - (distanceToCamera.magnitude / 25.0f), 0.0f); 
		GameEssientials.GameCamera.Shake = Mathf.Pow(factor , 2);
		GameEssientials.GameCamera.ShakeFadeSpeed = 1.0f;
	}
}
