/*
 * Measures the world-space box that encloses a GameObject's renderers and colliders, so callers
 * can read its centre and its largest side.
 */
using UnityEngine;

public static class MathUtils
{
	public class ObjectBounds
	{
		internal Vector3 min;
		internal Vector3 max;

		public Vector3 Center
		{
			get { return (min + max) * 0.5f; }
		}

		public float MaxAxisSize
		{
			// The longest side of the box; for example, min (0,0,0) and max (2,5,1) give 5.
			get { return Mathf.Max(max.x - min.x, Mathf.Max(max.y - min.y, max.z - min.z)); }
		}

		internal void Add(Bounds bounds, bool first)
		{
			Vector3 lo = bounds.center - bounds.size * 0.5f;
			Vector3 hi = bounds.center + bounds.size * 0.5f;
			// When first is set the box is replaced rather than grown, so the seed value from
			// GetObjectBounds never widens it.
			min = first ? lo : new Vector3(Mathf.Min(min.x, lo.x), Mathf.Min(min.y, lo.y), Mathf.Min(min.z, lo.z));
			max = first ? hi : new Vector3(Mathf.Max(max.x, hi.x), Mathf.Max(max.y, hi.y), Mathf.Max(max.z, hi.z));
		}
	}

	/// <summary>The world bounds of the renderers and colliders of go and its children.</summary>
	public static ObjectBounds GetObjectBounds(GameObject go)
	{
		ObjectBounds result = new ObjectBounds();
		// This seed only survives when go has no renderer or collider, and the result is then a
		// zero-size box at its position.
		result.min = result.max = go.transform.position;
		bool first = true;
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
		{
			result.Add(r.bounds, first);
			first = false;
		}
		foreach (Collider c in go.GetComponentsInChildren<Collider>())
		{
			result.Add(c.bounds, first);
			first = false;
		}
		return result;
	}
}
