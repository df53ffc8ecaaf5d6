// Stand-in for the Unity engine (UnityEngine.Resources): loads prefabs (.prefab JSON trees), assets (.asset JSON), text (.txt/.json) from StandIn.Engine.ResourcesRoot, and blank placeholders for art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static readonly Dictionary<Type, Dictionary<string, MemberInfo>> s_Members = new Dictionary<Type, Dictionary<string, MemberInfo>>();
		static bool s_ReferencesLoaded;
		static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		public static Object Load(string path) { return Load(path, null); }

		// Asked for a component type, a prefab gives that component of its root.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			Object o;
			if (!s_Cache.TryGetValue(path, out o)) o = Read(path);
			if ((object)o != null)
			{
				if (type == null || type.IsInstanceOfType(o)) return o;
				GameObject go = o as GameObject;
				if ((object)go != null && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
				return null;
			}
			// With no file at the path, art types still get a new blank object, made once per path
			// and type, whereas Unity's Resources.Load returns null when nothing is at the path.
			if (type == null || !IsArt(type)) return null;
			string key = path + "|" + type.FullName;
			if (!s_Cache.TryGetValue(key, out o))
			{
				o = (Object)Serialization.New(type);
				o.name = Path.GetFileName(path);
				s_Cache[key] = o;
			}
			return o;
		}

		/// <summary>
		/// Both do nothing here: loaded objects stay in s_Cache and the returned operation frees
		/// nothing, whereas Unity releases the memory of unloaded assets.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static bool IsArt(Type t)
		{
			return typeof(Texture).IsAssignableFrom(t) || t == typeof(Material) || t == typeof(AudioClip) || t == typeof(Font)
				|| t == typeof(Mesh) || t == typeof(Shader) || t == typeof(AnimationClip);
		}

		static Object Read(string path)
		{
			string file = Path.Combine(Engine.ResourcesRoot, path);
			try
			{
				if (File.Exists(file + ".prefab")) return ReadPrefab(path, File.ReadAllText(file + ".prefab"));
				if (File.Exists(file + ".asset")) return ReadAsset(path, File.ReadAllText(file + ".asset"));
				// Only .txt and .json become a TextAsset here, whereas Unity also loads .bytes,
				// .xml, .csv, .html, .yaml and other text files as TextAsset.
				foreach (string ext in new string[] { ".txt", ".json" })
				{
					if (!File.Exists(file + ext)) continue;
					TextAsset t = new TextAsset();
					t.name = Path.GetFileName(path);
					t.text = File.ReadAllText(file + ext);
					return s_Cache[path] = t;
				}
			}
			catch (JsonException e)
			{
				Debug.LogError("Resources: " + path + ": " + e.Message);
			}
			return null;
		}

		static Object ReadPrefab(string path, string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text, s_Options))
			{
				Engine.s_AssetDepth++;
				try
				{
					List<KeyValuePair<object, JsonElement>> pending = new List<KeyValuePair<object, JsonElement>>();
					GameObject root = Build(doc.RootElement, null, pending, path);
					s_Cache[path] = root;
					foreach (KeyValuePair<object, JsonElement> p in pending) Fill(p.Key, p.Value, root, path);
					return root;
				}
				finally { Engine.s_AssetDepth--; }
			}
		}

		static Object ReadAsset(string path, string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text, s_Options))
			{
				JsonElement e;
				string name = doc.RootElement.TryGetProperty("type", out e) ? e.GetString() : null;
				Type t = name != null ? FindType(name) : null;
				if (t == null || !typeof(Object).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject))
				{
					Debug.LogError("Resources: " + path + ": unknown asset type " + name);
					return null;
				}
				Object o = (Object)Serialization.New(t);
				o.name = Path.GetFileName(path);
				s_Cache[path] = o;
				Fill(o, doc.RootElement, null, path);
				if (o is ScriptableObject) Engine.ScriptableCreated((ScriptableObject)o);
				return o;
			}
		}

		// Makes the object tree; component values are set later, once every object they may refer to exists.
		static GameObject Build(JsonElement el, Transform parent, List<KeyValuePair<object, JsonElement>> pending, string path)
		{
			JsonElement v;
			GameObject go = new GameObject(el.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
			if (el.TryGetProperty("active", out v)) go.m_ActiveSelf = v.GetBoolean();
			if (el.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
			if (el.TryGetProperty("tag", out v)) go.tag = v.GetString();
			Transform t = go.transform;
			if ((object)parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			if (el.TryGetProperty("position", out v)) t.localPosition = (Vector3)Value(v, typeof(Vector3), null, path);
			if (el.TryGetProperty("rotation", out v)) t.localRotation = (Quaternion)Value(v, typeof(Quaternion), null, path);
			if (el.TryGetProperty("scale", out v)) t.localScale = (Vector3)Value(v, typeof(Vector3), null, path);
			if (el.TryGetProperty("components", out v))
			{
				foreach (JsonElement c in v.EnumerateArray())
				{
					JsonElement tn;
					string name = c.TryGetProperty("type", out tn) ? tn.GetString() : null;
					Type type = name != null ? FindType(name) : null;
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogError("Resources: " + path + ": unknown component type " + name);
						continue;
					}
					pending.Add(new KeyValuePair<object, JsonElement>(type == typeof(Transform) ? t : Engine.AddComponent(go, type, false), c));
				}
				foreach (Component c in go.m_Components.ToArray()) Engine.AddRequired(go, c.GetType());
			}
			if (el.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) Build(c, t, pending, path);
			return go;
		}

		// Sets fields (public or [SerializeField], base classes too) or else settable properties, by key.
		static void Fill(object target, JsonElement obj, GameObject root, string path)
		{
			foreach (JsonProperty p in obj.EnumerateObject())
			{
				if (p.Name == "type") continue;
				MemberInfo m = Member(target.GetType(), p.Name);
				FieldInfo f = m as FieldInfo;
				PropertyInfo pi = m as PropertyInfo;
				if (f != null) f.SetValue(target, Value(p.Value, f.FieldType, root, path));
				else if (pi != null) pi.SetValue(target, Value(p.Value, pi.PropertyType, root, path));
				else Debug.LogWarning("Resources: " + path + ": " + target.GetType().Name + " has no field or property '" + p.Name + "'");
			}
		}

		static MemberInfo Member(Type type, string name)
		{
			Dictionary<string, MemberInfo> byName;
			if (!s_Members.TryGetValue(type, out byName)) s_Members[type] = byName = new Dictionary<string, MemberInfo>();
			MemberInfo m;
			if (byName.TryGetValue(name, out m)) return m;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; m == null && t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null && Serialization.IsSerialized(f)) m = f;
			}
			for (Type t = type; m == null && t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, flags & ~BindingFlags.NonPublic);
				if (p != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0) m = p;
			}
			return byName[name] = m;
		}

		static object Value(JsonElement e, Type t, GameObject root, string path)
		{
			JsonValueKind k = e.ValueKind;
			if (k == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(object) || t == typeof(Hashtable) || t == typeof(ArrayList)) return Plain(e);
			if (t == typeof(string)) return k == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t.IsEnum) return k == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t == typeof(bool)) return k == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
			if (t.IsPrimitive || t == typeof(decimal))
				return Convert.ChangeType(k == JsonValueKind.String ? (object)e.GetString() : e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (k == JsonValueKind.Array)
			{
				List<float> f = new List<float>();
				if (t.Namespace == "UnityEngine" && t.IsValueType)
					foreach (JsonElement x in e.EnumerateArray()) f.Add(x.GetSingle());
				float a = f.Count > 0 ? f[0] : 0f, b = f.Count > 1 ? f[1] : 0f, c = f.Count > 2 ? f[2] : 0f, d = f.Count > 3 ? f[3] : 0f;
				if (t == typeof(Vector2)) return new Vector2(a, b);
				if (t == typeof(Vector3)) return new Vector3(a, b, c);
				if (t == typeof(Vector4)) return new Vector4(a, b, c, d);
				if (t == typeof(Color)) return new Color(a, b, c, f.Count > 3 ? d : 1f);
				if (t == typeof(Rect)) return new Rect(a, b, c, d);
				if (t == typeof(Quaternion)) return Quaternion.Euler(a, b, c);
				bool isList = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
				Type et = t.IsArray ? t.GetElementType() : isList ? t.GetGenericArguments()[0] : null;
				if (et != null)
				{
					List<object> items = new List<object>();
					foreach (JsonElement x in e.EnumerateArray()) items.Add(Value(x, et, root, path));
					IList list = t.IsArray ? (IList)Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
					for (int i = 0; i < items.Count; i++)
						if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
					return list;
				}
			}
			else if (k == JsonValueKind.Object)
			{
				JsonElement r;
				if (e.TryGetProperty("ref", out r)) return Ref(r.GetString(), t, root, path);
				if (e.TryGetProperty("asset", out r)) return Load(r.GetString(), t);
				Type ct = e.TryGetProperty("type", out r) ? FindType(r.GetString()) ?? t : t;
				if (!typeof(Component).IsAssignableFrom(ct) && ct != typeof(GameObject) && !ct.IsAbstract && !ct.IsInterface)
				{
					object o = Serialization.New(ct);
					Fill(o, e, root, path);
					if (o is ScriptableObject) Engine.ScriptableCreated((ScriptableObject)o);
					return o;
				}
			}
			Debug.LogWarning("Resources: " + path + ": cannot read " + e.GetRawText() + " as " + t.Name);
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		// {"ref": "Child/Grandchild"}: that object of this prefab, or its first component of the field's type.
		static object Ref(string refPath, Type t, GameObject root, string path)
		{
			Transform tr = (object)root != null ? root.transform.Find(refPath) : null;
			object found = null;
			if ((object)tr != null)
				found = t.IsAssignableFrom(typeof(GameObject)) ? tr.m_GameObject : tr.m_GameObject.GetComponent(t);
			if (found == null) Debug.LogWarning("Resources: " + path + ": no " + t.Name + " at ref \"" + refPath + "\"");
			return found;
		}

		// JSON as plain values: string, double, bool, Hashtable, ArrayList.
		static object Plain(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Object:
					Hashtable h = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = Plain(p.Value);
					return h;
				case JsonValueKind.Array:
					ArrayList l = new ArrayList();
					foreach (JsonElement x in e.EnumerateArray()) l.Add(Plain(x));
					return l;
			}
			return null;
		}

		// A type by name in any loaded assembly: "Name", "Namespace.Name", "Outer+Inner" or "Outer.Inner"; engine types also without "UnityEngine.".
		internal static Type FindType(string name)
		{
			Type t;
			if (s_Types.TryGetValue(name, out t)) return t;
			t = Search(name);
			if (t == null && !s_ReferencesLoaded)
			{
				s_ReferencesLoaded = true;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					foreach (AssemblyName r in a.GetReferencedAssemblies())
						try { Assembly.Load(r); } catch (Exception) { }
				t = Search(name);
			}
			if (t != null) s_Types[name] = t;
			return t;
		}

		static Type Search(string name)
		{
			foreach (string n in new string[] { name, "UnityEngine." + name })
			{
				string s = n;
				for (int i = s.Length; i > 0; i = s.LastIndexOf('.', i - 1))
				{
					if (i < s.Length) s = s.Substring(0, i) + "+" + s.Substring(i + 1);
					foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					{
						Type t = a.GetType(s);
						if (t != null) return t;
					}
				}
			}
			return null;
		}
	}
}
