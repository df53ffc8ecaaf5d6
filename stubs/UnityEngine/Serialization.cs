// Stand-in for the Unity engine: Instantiate's copy of serialized fields (public or [SerializeField]), with references inside the cloned tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Builds Instantiate's copy: a lone non-GameObject object is copied field by field, while a
	/// GameObject or component has its whole tree cloned first, so references to objects inside the
	/// tree can be mapped onto the copies before any fields are copied.
	/// </summary>
	internal static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		// Serialized fields of the type and its base classes, up to UnityEngine.Object.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (s_Fields.TryGetValue(type, out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) list.Add(f);
			return s_Fields[type] = list.ToArray();
		}

		internal static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Component comp = original as Component;
			GameObject src = (object)comp != null ? comp.m_GameObject : original as GameObject;
			if ((object)src == null)
			{
				Object copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				ScriptableObject so = copy as ScriptableObject;
				if ((object)so != null) Engine.ScriptableCreated(so);
				return copy;
			}
			List<Component> pairs = new List<Component>();
			GameObject root = CloneTree(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
			Transform rt = root.transform;
			rt.localPosition = place ? position : src.transform.position;
			rt.localRotation = place ? rotation : src.transform.rotation;
			List<GameObject> all = new List<GameObject>();
			GameObject.Tree(root, all);
			foreach (GameObject go in all) Engine.Register(go);
			Engine.Refresh(root);
			return (object)comp != null ? (Object)map[comp] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			Engine.s_AssetDepth++;
			GameObject dst;
			try { dst = new GameObject(src.name); }
			finally { Engine.s_AssetDepth--; }
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.layer = src.layer;
			dst.tag = src.tag;
			map[src] = dst;
			foreach (Component c in src.m_Components)
			{
				Component d;
				if (c is Transform) d = dst.transform;
				else
				{
					d = (Component)New(c.GetType());
					d.m_GameObject = dst;
					dst.m_Components.Add(d);
				}
				map[c] = d;
				pairs.Add(c);
				pairs.Add(d);
			}
			if ((object)parent != null)
			{
				dst.transform.m_Parent = parent;
				parent.m_Children.Add(dst.transform);
			}
			foreach (Transform child in src.transform.m_Children) CloneTree(child.m_GameObject, dst.transform, map, pairs);
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				bool ok;
				object v = Copy(f.GetValue(src), f.FieldType, map, 0, out ok);
				if (ok) f.SetValue(dst, v);
			}
		}

		// A serialized copy of a field value; ok is false for what Unity does not serialize (the new object keeps its own value).
		static object Copy(object v, Type type, Dictionary<object, object> map, int depth, out bool ok)
		{
			ok = true;
			if (typeof(Object).IsAssignableFrom(type))
			{
				object mapped;
				return v != null && map.TryGetValue(v, out mapped) ? mapped : v;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) return v;
			if (type.IsValueType && type.Namespace == "UnityEngine") return v;
			// A null array, list or [Serializable] class value is copied as null here, whereas
			// Unity's serializer gives an empty array or list or a newly constructed instance.
			if (v == null || depth > 7) { ok = v == null && !type.IsValueType && !IsOpaque(type); return null; }
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Type et = type.GetElementType();
				Array a = (Array)v, r = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					r.SetValue(Copy(a.GetValue(i), et, map, depth + 1, out ok), i);
					if (!ok) return null;
				}
				return r;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				IList l = (IList)v, r = (IList)Activator.CreateInstance(type);
				foreach (object e in l)
				{
					r.Add(Copy(e, et, map, depth + 1, out ok));
					if (!ok) return null;
				}
				return r;
			}
			if (IsOpaque(type) || IsOpaque(v.GetType())) { ok = false; return null; }
			object copy = New(v.GetType());
			CopyFields(v, copy, map);
			return copy;
		}

		// Types Unity does not serialize: system types (Dictionary, Hashtable, delegates...), interfaces, non-[Serializable] classes.
		static bool IsOpaque(Type t)
		{
			return t.IsInterface || t.IsPointer || !t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t)
				|| (t.Namespace != null && t.Namespace.StartsWith("System"));
		}
	}
}
