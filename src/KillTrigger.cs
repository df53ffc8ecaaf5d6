/*
 * Kills any player entering its trigger, with the falling reason at the player's position, and
 * draws its box collider's size as a wire gizmo.
 */
using UnityEngine;

public class KillTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other) {
		Player player = other.gameObject.GetComponent<Player>();
		if (player != null) {
			player.Death(Player.LevelEndReason.Falling, false, player.transform.position);
		}
	}
	void OnDrawGizmos() {
		BoxCollider box = GetComponent<BoxCollider>();
		if( box != null )
			Gizmos.DrawWireCube(transform.position, box.size);
	}	
}
