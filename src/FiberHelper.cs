using System.Collections;
using UnityEngine;
using Fibers;

public static class FiberHelper
{
	/// <summary>Waits the given seconds of game time.</summary>
	public static IEnumerator Wait(float seconds)
	{
		return Fiber.WaitCr(seconds, false);
	}

	/// <summary>Runs the routines side by side; ends when all have ended.</summary>
	public static IEnumerator Compound(params IEnumerator[] routines)
	{
		Fiber[] fibers = new Fiber[routines.Length];
		for (int i = 0; i < routines.Length; i++)
			fibers[i] = new Fiber(routines[i], FiberBucket.Manual);
		yield return new Fiber.OnExit(delegate() {
			foreach (Fiber fiber in fibers)
				fiber.Terminate();
		});
		while (true)
		{
			bool running = false;
			foreach (Fiber fiber in fibers)
			{
				if (fiber.Step())
					running = true;
			}
			if (!running)
				yield break;
			yield return null;
		}
	}

	/// <summary>Runs the routines one after the other.</summary>
	public static IEnumerator Combine(params IEnumerator[] routines)
	{
		foreach (IEnumerator routine in routines)
			yield return routine;
	}
}
