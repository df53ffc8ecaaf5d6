// Stand-in for the Unity engine's legacy animation (Animation, AnimationClip, AnimationState, WrapMode, PlayMode): clips and their states keep time as frames pass; nothing is posed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class TrackedReference { }

	public class AnimationState : TrackedReference
	{
		internal AnimationClip m_Clip;
		internal Animation m_Owner;
		bool m_Enabled;
		float m_Time, m_Stamp, m_Speed = 1f;
		public float weight;
		public WrapMode wrapMode;

		public AnimationClip clip { get { return m_Clip; } }
		public string name { get { return m_Clip.name; } }
		public float length { get { return m_Clip.length; } }

		// While enabled, time runs on with the frame time at the state's speed.
		public float time
		{
			get { return m_Enabled ? m_Time + (Time.time - m_Stamp) * m_Speed : m_Time; }
			set { m_Time = value; m_Stamp = Time.time; }
		}

		public bool enabled { get { return m_Enabled; } set { float t = time; m_Enabled = value; time = t; } }
		public float speed { get { return m_Speed; } set { float t = time; m_Speed = value; time = t; } }
		public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }

		internal bool Loops { get { WrapMode w = wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; } }

		// An enabled state plays until its clip ends (a clip played backwards ends at 0), unless it loops.
		internal bool Playing { get { if (!m_Enabled) return false; if (Loops) return true; float t = time; return m_Speed >= 0f ? t < length : t > 0f; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip[] clips = new AnimationClip[0];
		[SerializeField] AnimationClip m_Clip;
		public WrapMode wrapMode;
		List<AnimationState> m_States;
		string m_Queued;

		// The default clip (the first of the clips when not set).
		public AnimationClip clip { get { return (object)m_Clip != null ? m_Clip : clips.Length > 0 ? clips[0] : null; } set { m_Clip = value; } }

		List<AnimationState> States
		{
			get
			{
				if (m_States != null) return m_States;
				m_States = new List<AnimationState>();
				foreach (AnimationClip c in clips) Add(c);
				if ((object)m_Clip != null && this[m_Clip.name] == null) Add(m_Clip);
				return m_States;
			}
		}

		void Add(AnimationClip c)
		{
			if ((object)c != null) m_States.Add(new AnimationState { m_Clip = c, m_Owner = this, wrapMode = c.wrapMode });
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in States) if (s.name == name) return s;
				return null;
			}
		}

		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

		public bool isPlaying { get { Advance(); foreach (AnimationState s in States) if (s.Playing) return true; return false; } }
		public bool IsPlaying(string name) { Advance(); AnimationState s = this[name]; return s != null && s.Playing; }

		public bool Play() { return (object)clip != null && Play(clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			Stop();
			s.enabled = true;
			s.weight = 1f;
			s.time = 0f;
			return true;
		}

		// Plays the clip once the current one has ended.
		public AnimationState PlayQueued(string animation)
		{
			m_Queued = animation;
			Advance();
			return this[animation];
		}

		public void Stop()
		{
			m_Queued = null;
			foreach (AnimationState s in States) { s.enabled = false; s.time = 0f; }
		}

		// Applies the current pose: nothing to pose here.
		public void Sample() { }

		void Advance()
		{
			if (m_Queued == null) return;
			foreach (AnimationState s in States) if (s.Playing) return;
			string next = m_Queued;
			m_Queued = null;
			Play(next);
		}
	}
}
