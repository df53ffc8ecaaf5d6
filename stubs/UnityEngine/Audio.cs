// Stand-in for the Unity engine's audio (AudioClip, AudioSource): no sound; a source reports playing until its clip's length has passed (or forever when looping).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public float volume = 1f;
		bool m_Playing;
		float m_StartTime;

		public bool isPlaying
		{
			get
			{
				if (!m_Playing) return false;
				// A looping source with no clip counts as playing in this stub; in Unity it does
				// not.
				if (loop) return true;
				float len = (object)clip != null ? clip.length : 0f;
				return Time.time - m_StartTime < len / Mathf.Max(Mathf.Abs(pitch), 0.01f);
			}
		}

		public void Play() { m_Playing = true; m_StartTime = Time.time; }
		public void Stop() { m_Playing = false; }
	}
}
