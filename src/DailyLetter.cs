/*
 * Shows a collectable letter whose label copies the daily challenge's current letter in upper
 * case, refreshed every frame. Collect marks it collected, disables its sphere collider, hides the
 * visuals and despawns after half a second. OnSpawned re-enables the collider and clears the flag.
 */
using UnityEngine;
using System.Collections;

public class DailyLetter : GameElementTraits {
	
	public ParticleSystem effect = null;
	public GameObject sprite = null;
	public UILabel labelLetter = null;
	
	private bool collected = false;
	
	#region Collection
	public bool Collected { get { return collected; } }
	
	IEnumerator CollectCr()
	{
		if (effect != null)
			effect.Play();
		sprite.SetActiveRecursively(false);
		labelLetter.gameObject.SetActiveRecursively(false);
		// The particle effect plays during this wait, before the despawn.
		yield return new WaitForSeconds(0.5f);
		GameElement.Despawn();
	}
	
	public void Collect()
	{
		collected = true;
		SphereCollider collider = GetComponent<SphereCollider>();
		collider.enabled = false;
		StartCoroutine(CollectCr());
	}
	#endregion
	
	public void OnSpawned()
	{
		SphereCollider collider = GetComponent<SphereCollider>();
		collider.enabled = true;
		
		collected = false;
		
		labelLetter.text = Director.DailyChallengeManager.LetterToCollect.ToUpper();
	}
	
	void Update() {
		labelLetter.text = Director.DailyChallengeManager.LetterToCollect.ToUpper();
	}
}
