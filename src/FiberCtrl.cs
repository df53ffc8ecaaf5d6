/*
 * Keeps one shared controller object that steps every Update-bucket fiber each frame and drops the
 * ones that have ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fibers;

/// <summary>
/// Steps the Update-bucket fibers once a frame, from a GameObject made when first needed.
/// </summary>
public class FiberCtrl : MonoBehaviour
{
	static FiberCtrl pool;
	readonly List<Fiber> fibers = new List<Fiber>();

	public static FiberCtrl Pool
	{
		get
		{
			if (pool == null)
				pool = new GameObject("FiberCtrl").AddComponent<FiberCtrl>();
			return pool;
		}
	}

	public Fiber Run(IEnumerator routine)
	{
		return new Fiber(routine);
	}

	internal void Add(Fiber fiber)
	{
		fiber.owner = this;
		fibers.Add(fiber);
	}

	void Update()
	{
		// Steps a snapshot, so fibers enlisted while stepping wait for the next frame.
		foreach (Fiber fiber in fibers.ToArray())
		{
			if (!fiber.IsTerminated)
				fiber.Step();
		}
		for (int i = fibers.Count - 1; i >= 0; i--)
		{
			if (fibers[i].IsTerminated)
			{
				// Clearing owner lets a later Push re-enlist the fiber.
				fibers[i].owner = null;
				fibers.RemoveAt(i);
			}
		}
	}
}
