/*
 * Deactivates the object once it falls below the kill trigger's top edge, which is the trigger's y
 * plus half its y scale.
 */
using UnityEngine;

public class DestroyOnBelowCamera : MonoBehaviour
{
	void Update() {
		Transform t = GameEssientials.ModuleController.killTrigger.transform;
		float killTriggerLevelY = t.position.y + t.localScale.y * 0.5f; 
		if (killTriggerLevelY > transform.position.y) {
			gameObject.SetActiveRecursively(false);			
		}
	}
}
