using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Verlet integration of points under gravity, held together by springs of fixed rest length.
/// </summary>
public static class VerletPhysics
{
	public class Point
	{
		/// <summary>Whether the point moves with the simulation (false: it stays where it is put).</summary>
		public bool Enabled = true;
		internal Vector3 previous;
		Vector3 position;

		/// <summary>Setting the position keeps the previous one, so the move becomes velocity.</summary>
		public Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>Puts the point at p at rest.</summary>
		public void Move(Vector3 p)
		{
			position = p;
			previous = p;
		}
	}

	public class Spring
	{
		internal Point a;
		internal Point b;
		internal float restLength;

		/// <summary>Joins two points; the rest length is their distance now.</summary>
		public void SetPoints(Point a, Point b)
		{
			this.a = a;
			this.b = b;
			restLength = (b.Position - a.Position).magnitude;
		}

		internal void Relax()
		{
			Vector3 delta = b.Position - a.Position;
			float length = delta.magnitude;
			if (length <= 0f || (!a.Enabled && !b.Enabled))
				return;
			Vector3 correction = delta * ((length - restLength) / length);
			if (a.Enabled && b.Enabled)
			{
				a.Position += correction * 0.5f;
				b.Position -= correction * 0.5f;
			}
			else if (a.Enabled)
				a.Position += correction;
			else
				b.Position -= correction;
		}
	}

	public class Simulation
	{
		public static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

		readonly List<Point> points = new List<Point>();
		readonly List<Spring> springs = new List<Spring>();

		/// <summary>Adds a point, first in the update order when prepend is set.</summary>
		public void AddPoint(Point p, bool prepend)
		{
			points.Insert(prepend ? 0 : points.Count, p);
		}

		public void AddSpring(Spring s, bool prepend)
		{
			springs.Insert(prepend ? 0 : springs.Count, s);
		}

		/// <summary>
		/// Advances dt seconds in subSteps steps; after each, the springs are relaxed iterations times.
		/// damping is the part of the velocity lost per second.
		/// </summary>
		public void Simulate(float dt, int iterations, int subSteps, float damping)
		{
			float h = dt / subSteps;
			float keep = Mathf.Pow(1f - damping, h);
			for (int step = 0; step < subSteps; step++)
			{
				foreach (Point p in points)
				{
					if (!p.Enabled)
						continue;
					Vector3 position = p.Position;
					p.Position = position + (position - p.previous) * keep + Gravity * (h * h);
					p.previous = position;
				}
				for (int i = 0; i < iterations; i++)
				{
					foreach (Spring s in springs)
						s.Relax();
				}
			}
		}
	}
}
