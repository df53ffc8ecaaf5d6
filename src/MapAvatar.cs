/*
 * Hides the portrait's progress indicator on enable. UpdateMe loads the cached Facebook user's
 * portrait only while the session is valid.
 */
using UnityEngine;

public class MapAvatar : MonoBehaviour {
	public FacebookPortraitWithProgress portrait;

	void OnEnable(){
		portrait.progress.gameObject.active = false;
	}

	public void UpdateMe() {
		if (Director.FacebookClient.IsSessionValid && Director.FacebookClient.CachedMe != null) {
			portrait.Load(Director.FacebookClient.CachedMe.Id);
		}
	}
}
