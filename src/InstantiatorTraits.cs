using UnityEngine;

/// <summary>
/// The part of an Instantiator's nested prefab that knows its Instantiator.
/// </summary>
public class InstantiatorTraits : MonoBehaviour
{
	public Instantiator Instantiator { get; set; }

	/// <summary>Draws the editor gizmo of the instance (nothing by default).</summary>
	public virtual void HandleDrawGizmo() {}

	/// <summary>
	/// Draws the gizmo while the instance is selected; nothing by default.
	/// </summary>
	public virtual void HandleDrawGizmoSelected() {}
}
