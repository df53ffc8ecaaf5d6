/*
 * Requests one random falling rock per spawn, when the player first enters its collider.
 */
using UnityEngine;

public class FallingRockSpawner : GameElementTraits {
	
	private bool hasSpawnedRock = false;
	
	#region Unity Lifecycle Methods
	void OnSpawned() {
		hasSpawnedRock = false;
	}
	#endregion

    public override void HandleDrawGizmo()
    {
		
        // Draws a faint cube one unit tall and deep, as wide as the collider but at least one unit
        // wide.
        Vector3 gizmoSize = Vector3.one;
        Collider gizmoCollider = gameObject.GetComponent<Collider>();
		if (gizmoCollider != null) {
			gizmoSize.x = Mathf.Max(gizmoCollider.bounds.size.x, 1.0f);
		}
        
        Bounds displayBounds = new Bounds(Vector3.zero, gizmoSize);
        Gizmos.color = new Color(0, 0, 0, 0.2f);
        Gizmos.DrawCube(transform.position, displayBounds.size);
    }

	void OnTriggerEnter(Collider other) {
		if (hasSpawnedRock)
			return;
		
		Player player = other.GetComponent<Player>();
		if (player != null) {
			// During the head start the entry still sets the flag, so that pass uses up the
			// spawner without producing a rock.
			if (player.State != Player.States.HeadStart)
				GameEssientials.Instance.moduleController.SpawnRandomFallingRock();
			hasSpawnedRock = true;
		}
	}
}
