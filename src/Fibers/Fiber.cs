using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fibers
{
	/// <summary>
	/// Runs an IEnumerator a step at a time. A yielded IEnumerator runs to its end before its parent
	/// resumes, Wait pauses, OnExit sets what runs when the yielding enumerator exits (or the fiber is
	/// terminated), anything else (null) ends the step. Update fibers are stepped once a frame by
	/// FiberCtrl, Manual fibers by whoever calls Step.
	/// </summary>
	public class Fiber
	{
		public class OnExit
		{
			public Action action;

			public OnExit(Action onExit)
			{
				action = onExit;
			}
		}

		public class Wait
		{
			public float seconds;
			public bool realtime;

			public Wait(float seconds) : this(seconds, false) {}

			public Wait(float seconds, bool realtime)
			{
				this.seconds = seconds;
				this.realtime = realtime;
			}
		}

		class Frame
		{
			public IEnumerator routine;
			public Action onExit;
		}

		readonly FiberBucket bucket;
		readonly List<Frame> frames = new List<Frame>();
		internal FiberCtrl owner;

		public Fiber(FiberBucket bucket)
		{
			this.bucket = bucket;
		}

		public Fiber(IEnumerator routine) : this(routine, FiberBucket.Update) {}

		public Fiber(IEnumerator routine, FiberBucket bucket) : this(bucket)
		{
			Start(routine);
		}

		public bool IsTerminated
		{
			get { return frames.Count == 0; }
		}

		/// <summary>Terminates what runs now and starts routine instead.</summary>
		public void Start(IEnumerator routine)
		{
			Terminate();
			Push(routine);
		}

		/// <summary>Runs routine on top of what runs now, which resumes when routine ends.</summary>
		public void Push(IEnumerator routine)
		{
			Frame frame = new Frame();
			frame.routine = routine;
			frames.Add(frame);
			if (bucket == FiberBucket.Update && owner == null)
				FiberCtrl.Pool.Add(this);
		}

		/// <summary>Runs one step. Returns true while the fiber has more to run.</summary>
		public bool Step()
		{
			while (frames.Count > 0)
			{
				Frame frame = frames[frames.Count - 1];
				bool running = frame.routine.MoveNext();
				if (frames.Count == 0 || frames[frames.Count - 1] != frame)
					break; // terminated or restarted by the routine itself
				if (!running)
				{
					Pop();
					continue;
				}
				object current = frame.routine.Current;
				OnExit onExit = current as OnExit;
				if (onExit != null)
				{
					frame.onExit = onExit.action;
					continue;
				}
				Wait wait = current as Wait;
				if (wait != null)
					current = WaitCr(wait.seconds, wait.realtime);
				IEnumerator nested = current as IEnumerator;
				if (nested == null)
					break;
				Push(nested);
			}
			return frames.Count > 0;
		}

		public void Terminate()
		{
			while (frames.Count > 0)
				Pop();
		}

		public static void TerminateIfAble(Fiber fiber)
		{
			if (fiber != null)
				fiber.Terminate();
		}

		void Pop()
		{
			Frame frame = frames[frames.Count - 1];
			frames.RemoveAt(frames.Count - 1);
			if (frame.onExit != null)
				frame.onExit();
		}

		internal static IEnumerator WaitCr(float seconds, bool realtime)
		{
			for (float time = 0f; time < seconds; time += realtime ? RealDeltaTime : Time.deltaTime)
				yield return null;
		}

		static int realFrame = -1;
		static float realLast;
		static float realDelta;

		/// <summary>Real seconds since the previous frame (deltaTime when not read the frame before).</summary>
		internal static float RealDeltaTime
		{
			get
			{
				if (Time.frameCount != realFrame)
				{
					float now = Time.realtimeSinceStartup;
					realDelta = realFrame < 0 || Time.frameCount != realFrame + 1 ? Time.deltaTime : now - realLast;
					realLast = now;
					realFrame = Time.frameCount;
				}
				return realDelta;
			}
		}
	}
}
