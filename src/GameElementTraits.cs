using UnityEngine;

/// <summary>
/// GameElementTraits handles the functionality for a GameElement that would
/// normally be handled by the GameElementCache, except for those game
/// elements that do not live in the GameElementCache.  For example, module
/// transition game elements (SpawnStartTrigger, SpawnChunkTrigger, etc.)
/// live in a different SpawnPool then GameElementCache. 
/// </summary>
public class GameElementTraits : InstantiatorTraits
{
	public bool canMirror;
	public Transform mirrorRoot;
	public Layer.Layers layer;
	public int sorting;
	public bool autoRemoveOnKillTrigger = true;
	
	/// <summary>
	/// Optionally overridden by the InstantiatorTraits's subclass
	/// to draw a gizmo (editor-only boundary box that will not be
	/// drawn when in the game mode of the game). This is generally
	/// useful for debugging purposes.
	/// </summary>
	public override void HandleDrawGizmo() {
		// Make the gizmo a 1x1x1 cube, since there are a lot of these
		// instantiated in the editor (and we don't want the editor to
		// get bogged doing).
		Bounds boundsOfAllMesheRenderers = new Bounds(Vector3.zero, Vector3.one);
		Gizmos.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		Gizmos.DrawCube(this.transform.position, boundsOfAllMesheRenderers.size);
	}

	public virtual void DespawnedByKillTrigger() {}

	public virtual void UpdateMirror(bool mirrored) {
		if (mirrorRoot != null) {
			Vector3 newScale = mirrorRoot.localScale;
			newScale.x = mirrored ? -1 : 1;
			mirrorRoot.localScale = newScale;
		}
	}

	public GameElement GameElement {
		get {
			return (GameElement) this.Instantiator;	
		}
		set {
			this.Instantiator = value;
		}
	}
}
