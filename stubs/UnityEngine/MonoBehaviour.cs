// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): base of scripts; the engine calls their messages and runs their coroutines.
using System.Collections;
using StandIn;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_Live;

		// Runs the first step at once; the rest runs in later frames while the object stays active.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy || gameObject.m_IsAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}
	}
}
