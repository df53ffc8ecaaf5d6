/*
 * On each trigger entry, sends the entering Collider to the named method on target; a missing
 * receiver is ignored.
 */
using UnityEngine;

public class CollisionDispatcher : MonoBehaviour
{
    public GameObject target;
    public string method;
	
	void OnTriggerEnter(Collider other) {
		target.SendMessage(method, other, SendMessageOptions.DontRequireReceiver);
	}
}
