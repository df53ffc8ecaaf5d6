/*
 * A collectible key that bobs and pulses its glow until a Player collider hits it. On a hit it
 * tells the player, adds itself to a static set shared by all keys, hides its glow and collider,
 * fires a game event, plays its pickup effect and despawns. The set entry is removed in
 * OnDespawned or Use.
 */
using UnityEngine;
using System.Collections.Generic;


public class BallCageKey : GameElementTraits
{
	public Transform rotatePivot;
	public UISprite Glow;
	public GameObject BoxCollider;
	public Transform pickupEffect;
	
	/// <summary>
	/// Guards Hit and Update so a key is collected at most once per spawn.
	/// </summary>
	bool isPickedUp;
	
	public static HashSet<BallCageKey> pickedUpKeys = new HashSet<BallCageKey>();
	
	/// <summary>
	/// Re-enables the collider and clears the flag so a spawned key can be collected again.
	/// </summary>
	void OnSpawned()
	{
		BoxCollider.SetActiveRecursively(true);
		isPickedUp = false;
	}
	
	void OnDespawned()
	{
		if(pickedUpKeys.Contains(this))
			pickedUpKeys.Remove(this);
	}
	
	void Hit(Collider collider)
	{
		if(isPickedUp)
			return;
		
		var player = collider.GetComponent<Player>();
		if(player == null)
			return;
		
		player.KeyCollected();
		
		isPickedUp = true;
		pickedUpKeys.Add(this);
		
		Glow.gameObject.SetActiveRecursively(false);
		BoxCollider.SetActiveRecursively(false);
		
		GameEventManager.Instance.FireGameEvent(GameEventType.BallCageKeyCollected);
		
		Player.PlayParticleSystemsRecursively(pickupEffect, true);
		
		GameElement.Despawn();
	}
	
	void Update()
	{
		if(isPickedUp)
			return;
		
		// Glow scale swings between 2 and 4, spinning 10 degrees per second; the pivot bobs by up
		// to 0.2 units.
		Glow.transform.localScale = Vector3.one * (3 + Mathf.Sin(Time.time*10) * 1);
		Glow.transform.localRotation = Quaternion.Euler(0, 0, Time.time*10);
		rotatePivot.localPosition = new Vector3(0, Mathf.Sin(Time.time*3)*0.2f, 0);
	}
	
	public void Use()
	{
		// Only a collected key is removed from the set.
		if(isPickedUp && pickedUpKeys.Contains(this))
			pickedUpKeys.Remove(this);
			
		GameElement.Despawn();
	}
}
