/*
 * Turns objects into JSON text and back by way of plain values: strings, bools, numbers,
 * ArrayLists and string-keyed tables. Encode flattens with ToPlain, then writes with
 * MiniJsonExtensions; Decode parses, then rebuilds the target type with FromPlain. Both walk the
 * same Properties list, so a property's key is its attribute's name in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Encodes and decodes objects through their [JsonSerializable] properties. Enums are written by
/// name, DateTime as round-trip text, dictionaries as objects and lists as arrays.
/// </summary>
public static class JsonSerializer
{
	public static string Encode(object o)
	{
		return MiniJsonExtensions.ToJson(ToPlain(o));
	}

	/// <summary>Returns default(T) for empty text.</summary>
	public static T Decode<T>(string json)
	{
		if (string.IsNullOrEmpty(json))
			return default(T);
		return (T)FromPlain(MiniJsonExtensions.FromJson(json), typeof(T));
	}

	/// <summary>
	/// Non-public properties count too; a property with several non-excluded attributes is yielded
	/// once per attribute.
	/// </summary>
	static IEnumerable<KeyValuePair<JsonSerializable, PropertyInfo>> Properties(Type type)
	{
		foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			foreach (JsonSerializable attribute in property.GetCustomAttributes(typeof(JsonSerializable), true))
			{
				if (attribute.option != JsonOption.Exclude)
					yield return new KeyValuePair<JsonSerializable, PropertyInfo>(attribute, property);
			}
		}
	}

	static object ToPlain(object value)
	{
		if (value == null || value is string || value is bool)
			return value;
		if (value is Enum)
			return value.ToString();
		if (value is DateTime)
			return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
		// This test must come after Enum and DateTime, which are IConvertible too and would
		// otherwise pass through unchanged.
		if (value is IConvertible)
			return value;
		Dictionary<string, object> table = new Dictionary<string, object>();
		IDictionary dictionary = value as IDictionary;
		IList list = value as IList;
		if (dictionary != null)
		{
			foreach (DictionaryEntry entry in dictionary)
				table[entry.Key.ToString()] = ToPlain(entry.Value);
		}
		else if (list != null)
		{
			ArrayList items = new ArrayList();
			foreach (object item in list)
				items.Add(ToPlain(item));
			return items;
		}
		else
		{
			foreach (KeyValuePair<JsonSerializable, PropertyInfo> pair in Properties(value.GetType()))
				table[pair.Key.name] = ToPlain(pair.Value.GetValue(value, null));
		}
		return table;
	}

	static object FromPlain(object plain, Type type)
	{
		// A JSON null becomes the type's default, e.g. 0 for int, instead of failing the unboxing
		// cast.
		if (plain == null)
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		// Parsed Hashtables and ArrayLists are returned as they are only when object is asked for;
		// otherwise they are rebuilt into the target type.
		if (type == typeof(object) || type.IsInstanceOfType(plain) && !(plain is Hashtable) && !(plain is ArrayList))
			return plain;
		if (type.IsEnum)
			return plain is string ? Enum.Parse(type, (string)plain) : Enum.ToObject(type, Convert.ToInt64(plain));
		if (type == typeof(DateTime))
			return DateTime.Parse((string)plain, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		if (typeof(IConvertible).IsAssignableFrom(type))
			return Convert.ChangeType(plain, type, CultureInfo.InvariantCulture);
		object result = Activator.CreateInstance(type, true);
		// For Dictionary<string,int>, keys use string and values int; a List<T> uses its one
		// argument; non-generic collections get object.
		Type[] arguments = type.IsGenericType ? type.GetGenericArguments() : new Type[] { typeof(object), typeof(object) };
		Hashtable table = plain as Hashtable;
		if (result is IDictionary)
		{
			foreach (DictionaryEntry entry in table)
				((IDictionary)result)[FromPlain(entry.Key, arguments[0])] = FromPlain(entry.Value, arguments[arguments.Length - 1]);
		}
		else if (result is IList)
		{
			foreach (object item in (ArrayList)plain)
				((IList)result).Add(FromPlain(item, arguments[0]));
		}
		else
		{
			foreach (KeyValuePair<JsonSerializable, PropertyInfo> pair in Properties(type))
			{
				// Properties absent from the JSON keep the values the constructor gave them.
				if (table.ContainsKey(pair.Key.name))
					pair.Value.SetValue(result, FromPlain(table[pair.Key.name], pair.Value.PropertyType), null);
			}
		}
		return result;
	}
}
