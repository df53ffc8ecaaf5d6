/*
 * Converts JSON text into Hashtable, ArrayList, string, double and bool values and back, using
 * System.Text.Json for the parsing and writing. FromJson parses into a JsonDocument and copies it
 * into plain objects through the recursive ToPlain. ToJson walks plain objects recursively with
 * Write into a UTF-8 memory stream.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

/// <summary>
/// JSON text to and from plain values: Hashtable (objects), ArrayList (arrays), string, double, bool.
/// </summary>
public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json)
	{
		// Gives null when the text fails to parse or when its root is not an object, such as an
		// array or a number.
		return FromJson(json) as Hashtable;
	}

	public static string toJson(this Hashtable table)
	{
		return ToJson(table);
	}

	// Text that is not JSON gives null, as MiniJSON does.
	internal static object FromJson(string json)
	{
		try
		{
			// Values are copied out before the document is disposed, because its JsonElements
			// can't be read after that.
			using (JsonDocument document = JsonDocument.Parse(json))
				return ToPlain(document.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object ToPlain(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty property in element.EnumerateObject())
				table[property.Name] = ToPlain(property.Value);
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in element.EnumerateArray())
				list.Add(ToPlain(item));
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			// Every number comes back as a double, so 3 reads as 3.0 and integer callers must
			// convert it.
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	/// <summary>Writes dictionaries, lists, strings, bools and numbers (anything else as its string).</summary>
	internal static string ToJson(object value)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			// The writer is disposed, which flushes it, before the stream is read; reading inside
			// the using could miss buffered output.
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
				Write(writer, value);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static void Write(Utf8JsonWriter writer, object value)
	{
		IDictionary table = value as IDictionary;
		IList list = value as IList;
		// Null is tested first, and dictionaries are tested before lists; keys are written with
		// ToString.
		if (value == null)
			writer.WriteNullValue();
		else if (table != null)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in table)
			{
				writer.WritePropertyName(entry.Key.ToString());
				Write(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (list != null)
		{
			writer.WriteStartArray();
			foreach (object item in list)
				Write(writer, item);
			writer.WriteEndArray();
		}
		else if (value is bool)
			writer.WriteBooleanValue((bool)value);
		else if (value is float)
			writer.WriteNumberValue((float)value);
		else if (value is double)
			writer.WriteNumberValue((double)value);
		else if (value is int || value is long || value is short || value is byte)
			writer.WriteNumberValue(Convert.ToInt64(value));
		else
			writer.WriteStringValue(value.ToString());
	}
}
