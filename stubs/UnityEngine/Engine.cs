// Stand-in for the Unity engine's player loop (not Unity API): StandIn.Engine runs frames and feeds input; only the start program and tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace StandIn
{
	public static class Engine
	{
		// Where Resources.Load looks, and where PlayerPrefs are kept.
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PlayerPrefsPath = "PlayerPrefs.json";

		// Set by Application.Quit and Application.OpenURL.
		public static bool QuitRequested;
		public static string OpenedURL;

		// Read by Input.acceleration.
		public static Vector3 Acceleration;

		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static int s_AssetDepth;

		struct Pending { public UnityEngine.Object Obj; public float Due; }
		static List<Pending> s_Pending = new List<Pending>();

		internal static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_KeysPressed = new HashSet<KeyCode>();
		static Queue<Vector2> s_Taps = new Queue<Vector2>();
		internal static int s_TapPhase; // 0 none, 1 down this frame, 2 up this frame
		internal static Vector3 s_MousePosition;

		// A key press: GetKeyDown in the next frame, GetKeyUp in the frame after.
		public static void PressKey(KeyCode key) { s_KeysPressed.Add(key); }

		// A tap at a screen point: in the next frame touch 0 begins and mouse button 0 goes down; in the frame after, both end.
		public static void Touch(Vector2 screenPos) { s_Taps.Enqueue(screenPos); }

		// Active scene objects with that name.
		public static GameObject[] FindActive(string name)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed && go.name == name && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		// Every scene object (active or not), in creation order.
		public static GameObject[] Objects
		{
			get { return s_Objects.FindAll(delegate (GameObject go) { return !go.m_Destroyed; }).ToArray(); }
		}

		// One frame: time, input, triggers, Start, Update, coroutines, LateUpdate, then deferred Destroy.
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			HashSet<KeyCode> up = s_KeysUp;
			s_KeysUp = s_KeysDown;
			s_KeysDown = s_KeysPressed;
			up.Clear();
			s_KeysPressed = up;
			if (s_TapPhase == 1) s_TapPhase = 2;
			else if (s_Taps.Count > 0) { s_TapPhase = 1; s_MousePosition = s_Taps.Dequeue(); }
			else s_TapPhase = 0;

			// Trigger overlaps are checked once per frame and no script is ever sent FixedUpdate.
			// Unity runs its physics step and FixedUpdate on a fixed timestep, which can happen
			// zero or more times in one frame.
			Physics.CheckTriggers();

			MonoBehaviour[] all = s_Behaviours.ToArray();
			foreach (MonoBehaviour b in all)
			{
				if (b.m_Destroyed || !b.m_Live || b.m_Started) continue;
				b.m_Started = true;
				IEnumerator r = Messages.Call(b, "Start") as IEnumerator;
				if (r != null && b.m_Live) StartCoroutine(b, r);
			}
			foreach (MonoBehaviour b in all)
				if (!b.m_Destroyed && b.m_Live && b.m_Started) Messages.Call(b, "Update");

			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done || c.m_LastFrame == Time.frameCount || !Ready(c)) continue;
				Resume(c);
			}
			s_Coroutines.RemoveAll(delegate (Coroutine c) { return c.m_Done; });

			foreach (MonoBehaviour b in all)
				if (!b.m_Destroyed && b.m_Live && b.m_Started) Messages.Call(b, "LateUpdate");

			Pending[] pending = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (Pending p in pending)
			{
				if (p.Due <= Time.time) DestroyNow(p.Obj);
				else s_Pending.Add(p);
			}
			s_Objects.RemoveAll(delegate (GameObject go) { return go.m_Destroyed; });
			s_Behaviours.RemoveAll(delegate (MonoBehaviour b) { return b.m_Destroyed; });
		}

		// Destroys every scene object and forgets time, input, coroutines, loaded resources and the loaded PlayerPrefs.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && (object)go.transform.m_Parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Pending.Clear();
			Physics.s_Overlaps.Clear();
			Resources.s_Cache.Clear();
			PlayerPrefs.s_Data = null;
			Time.Reset();
			s_KeysDown.Clear();
			s_KeysUp.Clear();
			s_KeysPressed.Clear();
			s_Taps.Clear();
			s_TapPhase = 0;
			s_MousePosition = Vector3.zero;
			Acceleration = Vector3.zero;
			QuitRequested = false;
			OpenedURL = null;
		}

		internal static void Register(GameObject go)
		{
			go.m_IsAsset = false;
			s_Objects.Add(go);
			foreach (Component c in go.m_Components)
				if (c is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)c);
		}

		internal static Component AddComponent(GameObject go, Type type, bool withRequired)
		{
			if (withRequired) AddRequired(go, type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b != null && !go.m_IsAsset)
			{
				s_Behaviours.Add(b);
				UpdateState(b);
			}
			return c;
		}

		internal static void AddRequired(GameObject go, Type type)
		{
			foreach (RequireComponent a in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new Type[] { a.m_Type0, a.m_Type1, a.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t, true);
		}

		// Brings a script's messages in line with its object's activity: Awake once, then OnEnable/OnDisable.
		internal static void UpdateState(MonoBehaviour b)
		{
			if (b.m_Destroyed || b.m_GameObject.m_IsAsset) return;
			bool act = b.m_GameObject.activeInHierarchy;
			if (act && !b.m_Awoken)
			{
				b.m_Awoken = true;
				Messages.Call(b, "Awake");
				if (b.m_Destroyed) return;
				act = b.m_GameObject.activeInHierarchy;
			}
			bool live = act && b.enabled;
			if (live != b.m_Live)
			{
				b.m_Live = live;
				Messages.Call(b, live ? "OnEnable" : "OnDisable");
			}
			if (!act) StopCoroutines(b);
		}

		internal static void Refresh(GameObject go)
		{
			if (go.m_IsAsset || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour) UpdateState((MonoBehaviour)c);
			foreach (Transform t in go.transform.m_Children.ToArray()) Refresh(t.m_GameObject);
		}

		internal static void ScriptableCreated(ScriptableObject so)
		{
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
		}

		internal static void DestroyLater(UnityEngine.Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).m_GameObject : null);
			if ((object)go != null && go.m_IsAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss. (" + obj.name + ")");
				return;
			}
			s_Pending.Add(new Pending { Obj = obj, Due = Time.time + t });
		}

		internal static void DestroyNow(UnityEngine.Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if ((object)go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				GameObject.Tree(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_Live) Disable((MonoBehaviour)c);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						if (c is MonoBehaviour) Retire((MonoBehaviour)c);
						c.m_Destroyed = true;
					}
					g.m_Destroyed = true;
				}
				Transform t = go.transform;
				if ((object)t.m_Parent != null) RemoveRef(t.m_Parent.m_Children, t);
				t.m_Parent = null;
			}
			else if ((object)comp != null)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				if (comp is MonoBehaviour) Retire((MonoBehaviour)comp);
				comp.m_Destroyed = true;
				RemoveRef(comp.m_GameObject.m_Components, comp);
			}
			else obj.m_Destroyed = true;
		}

		static void Disable(MonoBehaviour b)
		{
			b.m_Live = false;
			Messages.Call(b, "OnDisable");
		}

		static void Retire(MonoBehaviour b)
		{
			if (b.m_Destroyed) return;
			if (b.m_Live) Disable(b);
			StopCoroutines(b);
			if (b.m_Awoken) Messages.Call(b, "OnDestroy");
			b.m_Destroyed = true;
		}

		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			for (int i = 0; i < list.Count; i++)
				if ((object)list[i] == (object)item) { list.RemoveAt(i); return; }
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { m_Owner = owner };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in s_Coroutines)
				if ((object)c.m_Owner == b) c.m_Done = true;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.m_Wait;
			if (w is WaitForSeconds) return Time.time >= c.m_ResumeTime;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			return true;
		}

		// Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once and the outer one goes on when it ends.
		static void Resume(Coroutine c)
		{
			c.m_LastFrame = Time.frameCount;
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.m_Done = true; return; }
				if (c.m_Done) return;
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count > 0) continue;
					// ended: whoever waits on it goes on in this same frame
					c.m_Done = true;
					foreach (Coroutine w in s_Coroutines.ToArray())
						if (!w.m_Done && w.m_Wait == c) Resume(w);
					return;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.m_Stack.Push((IEnumerator)y); continue; }
				c.m_Wait = y;
				if (y is WaitForSeconds) c.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
		}
	}
}
