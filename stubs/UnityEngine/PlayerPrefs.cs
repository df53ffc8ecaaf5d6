// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): a key/value store kept as JSON in StandIn.Engine.PlayerPrefsPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Values are int or string; null until first use (then read from the file).
		internal static Dictionary<string, object> s_Data;

		static Dictionary<string, object> Data
		{
			get
			{
				if (s_Data != null) return s_Data;
				s_Data = new Dictionary<string, object>();
				if (!File.Exists(Engine.PlayerPrefsPath)) return s_Data;
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Engine.PlayerPrefsPath)))
				{
					foreach (JsonProperty kind in doc.RootElement.EnumerateObject())
						foreach (JsonProperty p in kind.Value.EnumerateObject())
						{
							if (kind.Name == "int") s_Data[p.Name] = p.Value.GetInt32();
							else s_Data[p.Name] = p.Value.GetString();
						}
				}
				return s_Data;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

		/// <summary>
		/// Each Set rewrites the whole file at once, whereas in Unity a Set changes only memory
		/// until Save is called or the application quits normally.
		/// </summary>
		public static void SetInt(string key, int value) { Data[key] = value; Save(); }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; Save(); }

		public static void Save()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
				{
					w.WriteStartObject();
					foreach (string kind in new string[] { "int", "string" })
					{
						w.WriteStartObject(kind);
						foreach (KeyValuePair<string, object> p in Data)
						{
							if (kind == "int" && p.Value is int) w.WriteNumber(p.Key, (int)p.Value);
							else if (kind == "string" && p.Value is string) w.WriteString(p.Key, (string)p.Value);
						}
						w.WriteEndObject();
					}
					w.WriteEndObject();
				}
				File.WriteAllBytes(Engine.PlayerPrefsPath, ms.ToArray());
			}
		}
	}
}
