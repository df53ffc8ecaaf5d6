// Stand-in for the Unity engine (UnityEngine.ParticleSystem): keeps play state; draws nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool loop = true;
		public float duration = 5f;
		bool m_Playing;
		float m_StartTime;

		// Playing until its duration has passed, or until stopped when looping.
		public bool isPlaying { get { return m_Playing && (loop || Time.time - m_StartTime < duration); } }

		public void Play() { m_Playing = true; m_StartTime = Time.time; }
		public void Stop() { m_Playing = false; }
		public void Clear() { }
		public void Emit(int count) { }

		// Jumps the system forward by t seconds (paused afterwards, as in Unity).
		public void Simulate(float t) { Simulate(t, true); }
		public void Simulate(float t, bool withChildren) { m_Playing = false; }
	}
}
