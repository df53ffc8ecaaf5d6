// Stand-in for the Unity engine: finds script messages (Awake, Update, SendMessage targets...) by name through reflection, private ones too, and calls them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		struct Entry { public MethodInfo Method; public Type Param; }

		static readonly Dictionary<Type, Dictionary<string, Entry[]>> s_Cache = new Dictionary<Type, Dictionary<string, Entry[]>>();

		// Methods of that name with at most one parameter, most derived class first.
		static Entry[] Find(Type type, string name)
		{
			Dictionary<string, Entry[]> byName;
			if (!s_Cache.TryGetValue(type, out byName)) s_Cache[type] = byName = new Dictionary<string, Entry[]>();
			Entry[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<Entry> list = new List<Entry>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length <= 1) list.Add(new Entry { Method = m, Param = ps.Length == 1 ? ps[0].ParameterType : null });
				}
			}
			return byName[name] = list.ToArray();
		}

		// A one-parameter method that accepts the value gets it; otherwise a method without parameters is called.
		internal static bool Send(object target, string name, object value, bool hasValue)
		{
			Entry[] entries = Find(target.GetType(), name);
			MethodInfo parameterless = null;
			foreach (Entry e in entries)
			{
				if (e.Param == null) { if (parameterless == null) parameterless = e.Method; }
				else if (hasValue && (value == null ? !e.Param.IsValueType || Nullable.GetUnderlyingType(e.Param) != null : e.Param.IsInstanceOfType(value)))
				{
					Invoke(e.Method, target, new object[] { value });
					return true;
				}
			}
			if (parameterless == null) return false;
			Invoke(parameterless, target, null);
			return true;
		}

		// Calls a message without parameters if the object has one; returns what it returned.
		internal static object Call(object target, string name)
		{
			foreach (Entry e in Find(target.GetType(), name))
				if (e.Param == null) return Invoke(e.Method, target, null);
			return null;
		}

		// As in Unity, an exception in a script is logged and the frame goes on.
		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
	}
}
