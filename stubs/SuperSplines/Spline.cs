// Stand-in for SuperSplines (Spline, SplineNode): a Catmull-Rom curve through the SplineNode children in order; parameter 0..1 runs evenly over the node gaps.
using UnityEngine;

public class Spline : MonoBehaviour
{
	const int SamplesPerGap = 16;

	public Vector3 GetPositionOnSpline (float param)
	{
		return Evaluate(Points(), param, false);
	}

	public Vector3 GetTangentToSpline (float param)
	{
		Vector3 tangent = Evaluate(Points(), param, true);
		tangent.Normalize();
		return tangent;
	}

	/// <summary>The parameter of the curve point nearest to p: samples [start, end] every step, then again around the best sample with a step ten times finer, iterations times.</summary>
	public float GetClosestPointParam (Vector3 p, int iterations, float start, float end, float step)
	{
		Vector3[] points = Points();
		float best = start;
		for (int it = 0; it < iterations; ++it)
		{
			float bestDist = float.MaxValue;
			int count = Mathf.Max(1, Mathf.CeilToInt((end - start) / step));
			for (int i = 0; i <= count; ++i)
			{
				float t = Mathf.Min(start + i * step, end);
				float dist = (Evaluate(points, t, false) - p).sqrMagnitude;
				if (dist < bestDist)
				{
					bestDist = dist;
					best = t;
				}
			}
			start = Mathf.Max(start, best - step);
			end = Mathf.Min(end, best + step);
			step *= 0.1f;
		}
		return best;
	}

	public float ConvertNormalizedParameterToDistance (float param)
	{
		float[] lengths = Lengths(Points());
		int last = lengths.Length - 1;
		if (last == 0) return 0f;
		float f = Mathf.Clamp01(param) * last;
		int i = Mathf.Min((int)f, last - 1);
		return lengths[i] + (lengths[i + 1] - lengths[i]) * (f - i);
	}

	public float ConvertDistanceToNormalizedParameter (float distance)
	{
		float[] lengths = Lengths(Points());
		int last = lengths.Length - 1;
		if (last == 0 || distance <= 0f) return 0f;
		for (int i = 1; i <= last; ++i)
			if (lengths[i] >= distance) return (i - 1 + (distance - lengths[i - 1]) / (lengths[i] - lengths[i - 1])) / last;
		return 1f;
	}

	Vector3[] Points ()
	{
		SplineNode[] nodes = GetComponentsInChildren<SplineNode>();
		Vector3[] points = new Vector3[nodes.Length];
		for (int i = 0; i < nodes.Length; ++i) points[i] = nodes[i].transform.position;
		return points;
	}

	// Length along the curve at evenly spaced parameters, measured along short chords.
	static float[] Lengths (Vector3[] points)
	{
		int count = points.Length < 2 ? 0 : (points.Length - 1) * SamplesPerGap;
		float[] lengths = new float[count + 1];
		Vector3 prev = points.Length > 0 ? points[0] : Vector3.zero;
		for (int i = 1; i <= count; ++i)
		{
			Vector3 next = Evaluate(points, (float)i / count, false);
			lengths[i] = lengths[i - 1] + (next - prev).magnitude;
			prev = next;
		}
		return lengths;
	}

	// Position (or derivative) of the Catmull-Rom segment that holds param; the end nodes are repeated.
	static Vector3 Evaluate (Vector3[] points, float param, bool derivative)
	{
		int n = points.Length;
		if (n == 0) return Vector3.zero;
		if (n == 1) return derivative ? Vector3.zero : points[0];

		float f = Mathf.Clamp01(param) * (n - 1);
		int i = Mathf.Min((int)f, n - 2);
		float t = f - i;
		Vector3 p0 = points[Mathf.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Mathf.Min(i + 2, n - 1)];

		Vector3 a = p1 * 2f;
		Vector3 b = p2 - p0;
		Vector3 c = p0 * 2f - p1 * 5f + p2 * 4f - p3;
		Vector3 d = p1 * 3f - p0 - p2 * 3f + p3;
		if (derivative) return (b + c * (2f * t) + d * (3f * t * t)) * 0.5f;
		return (a + b * t + c * (t * t) + d * (t * t * t)) * 0.5f;
	}
}
