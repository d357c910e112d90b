// Stand-in for the JSONObject library: a plain JSON value (null, string, number, object, array, bool)
// parsed and written with System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	/// <summary>
	/// Unlike the JSONObject library, where type, keys, list and the number and bool values are
	/// public fields, only str is public in this stub.
	/// </summary>
	Type type;
	public string str;
	// A number keeps its JSON text, so it prints back exactly as it came.
	string number;
	bool b;
	readonly List<string> keys = new List<string>();
	readonly List<JSONObject> list = new List<JSONObject>();

	public JSONObject()
	{
		type = Type.OBJECT;
	}

	public JSONObject(Type type)
	{
		this.type = type;
	}

	// Text that is not JSON gives a NULL object.
	public JSONObject(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				Read(doc.RootElement);
		}
		catch (System.Exception e) when (e is JsonException || e is System.ArgumentNullException)
		{
			type = Type.NULL;
		}
	}

	JSONObject(JsonElement e)
	{
		Read(e);
	}

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.String:
			type = Type.STRING;
			str = e.GetString();
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			number = e.GetRawText();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = e.GetBoolean();
			break;
		case JsonValueKind.Object:
			type = Type.OBJECT;
			foreach (JsonProperty p in e.EnumerateObject())
			{
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(new JSONObject(item));
			break;
		default:
			type = Type.NULL;
			break;
		}
	}

	public int Count
	{
		get { return list.Count; }
	}

	public JSONObject this[int index]
	{
		// An index past the end throws here, while the JSONObject library's indexer gives null.
		get { return list[index]; }
	}

	// Null when there is no such field.
	public JSONObject GetField(string name)
	{
		int i = keys.IndexOf(name);
		return type == Type.OBJECT && i >= 0 ? list[i] : null;
	}

	public void AddField(string name, string value)
	{
		JSONObject o = new JSONObject(Type.STRING);
		o.str = value;
		AddField(name, o);
	}

	public void AddField(string name, float value)
	{
		JSONObject o = new JSONObject(Type.NUMBER);
		o.number = value.ToString("R", CultureInfo.InvariantCulture);
		AddField(name, o);
	}

	void AddField(string name, JSONObject value)
	{
		type = Type.OBJECT;
		keys.Add(name);
		list.Add(value);
	}

	public void Add(JSONObject value)
	{
		type = Type.ARRAY;
		list.Add(value);
	}

	public override string ToString()
	{
		MemoryStream stream = new MemoryStream();
		using (Utf8JsonWriter w = new Utf8JsonWriter(stream))
			Write(w);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
		case Type.STRING:
			w.WriteStringValue(str);
			break;
		case Type.NUMBER:
			w.WriteRawValue(number ?? "0");
			break;
		case Type.BOOL:
			w.WriteBooleanValue(b);
			break;
		case Type.OBJECT:
			w.WriteStartObject();
			for (int i = 0; i < list.Count; i++)
			{
				w.WritePropertyName(keys[i]);
				list[i].Write(w);
			}
			w.WriteEndObject();
			break;
		case Type.ARRAY:
			w.WriteStartArray();
			foreach (JSONObject item in list)
				item.Write(w);
			w.WriteEndArray();
			break;
		default:
			w.WriteNullValue();
			break;
		}
	}
}
