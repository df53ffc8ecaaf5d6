// Stand-in for the Unity engine (UnityEngine.GameObject, SendMessageOptions): an object in the hierarchy holding components; activation and messages.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		/// <summary>
		/// This is a plain field that keeps any number. Unity's layer setter logs an error for
		/// values outside 0 to 31.
		/// </summary>
		public int layer;
		/// <summary>
		/// This is a plain field that accepts any string. Unity fails when the tag being set is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Components.Add(new Transform { m_GameObject = this });
			m_IsAsset = Engine.s_AssetDepth > 0;
			if (!m_IsAsset) Engine.s_Objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf) return false;
				Transform p = transform.m_Parent;
				return (object)p == null || p.m_GameObject.activeInHierarchy;
			}
		}

		// Unity 3 name: reads as activeInHierarchy, writes as SetActive.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.Refresh(this);
		}

		// Unity 3: sets activeSelf on this object and every descendant.
		public void SetActiveRecursively(bool state)
		{
			SetSelfRecursively(this, state);
			Engine.Refresh(this);
		}

		static void SetSelfRecursively(GameObject go, bool state)
		{
			go.m_ActiveSelf = state;
			foreach (Transform c in go.transform.m_Children) SetSelfRecursively(c.m_GameObject, state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, true); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		// This object and its descendants, depth first.
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
				if (c is T) list.Add((T)(object)c);
			foreach (Transform t in go.transform.m_Children) Collect(t.m_GameObject, includeInactive, list);
		}

		public void SendMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }

		public void BroadcastMessage(string methodName) { Broadcast(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { Broadcast(methodName, parameter, true, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Broadcast(methodName, parameter, true, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Broadcast(methodName, null, false, options); }

		// Calls the method on every script of this object (disabled ones too) if the object is active.
		bool SendHere(string methodName, object value, bool hasValue)
		{
			if (m_Destroyed || !activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b != null && !b.m_Destroyed && Messages.Send(b, methodName, value, hasValue)) received = true;
			}
			return received;
		}

		void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (!SendHere(methodName, value, hasValue)) NoReceiver(methodName, options);
		}

		void Broadcast(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			List<GameObject> all = new List<GameObject>();
			Tree(this, all);
			bool received = false;
			foreach (GameObject go in all)
				if (go.SendHere(methodName, value, hasValue)) received = true;
			if (!received) NoReceiver(methodName, options);
		}

		void NoReceiver(string methodName, SendMessageOptions options)
		{
			if (options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		internal static void Tree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.transform.m_Children) Tree(t.m_GameObject, list);
		}

		// Poses the object from an animation clip: nothing to pose here.
		public void SampleAnimation(AnimationClip animation, float time) { }
	}
}
