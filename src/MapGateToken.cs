/*
 * Key slot that shows either its on sprite or its off sprite and hides the other.
 */
using UnityEngine;

public class MapGateToken : MonoBehaviour {
	public UISprite on;
	public UISprite off;

	public void SetOn(){
		on.gameObject.SetActiveRecursively(true);
		off.gameObject.SetActiveRecursively(false);
	}
	
	public void SetOff(){
		on.gameObject.SetActiveRecursively(false);
		off.gameObject.SetActiveRecursively(true);
	}
}
