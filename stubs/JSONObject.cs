// Stand-in for the JSONObject library: only the members this project calls, written from its callers;
// the parsing is handed to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	readonly JsonElement element;

	/// <summary>Text that is not JSON throws.</summary>
	public JSONObject(string text)
	{
		element = JsonDocument.Parse(text).RootElement;
	}

	JSONObject(JsonElement element)
	{
		this.element = element;
	}

	public static implicit operator bool(JSONObject o)
	{
		return o != null;
	}

	/// <summary>Null when the field is missing.</summary>
	public JSONObject GetField(string name)
	{
		JsonElement field;
		if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out field))
		{
			return new JSONObject(field);
		}
		return null;
	}

	public int Count
	{
		get
		{
			if (element.ValueKind == JsonValueKind.Array)
			{
				return element.GetArrayLength();
			}
			return keys == null ? 0 : keys.Count;
		}
	}

	/// <summary>Null past the end.</summary>
	public JSONObject this[int index]
	{
		get
		{
			if (element.ValueKind != JsonValueKind.Array || index >= element.GetArrayLength())
			{
				return null;
			}
			return new JSONObject(element[index]);
		}
	}

	public JSONObject this[string name]
	{
		get { return GetField(name); }
	}

	public float f
	{
		get { return element.GetSingle(); }
	}

	public string str
	{
		get { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText(); }
	}

	public List<string> keys
	{
		get
		{
			if (element.ValueKind != JsonValueKind.Object)
			{
				return null;
			}
			List<string> names = new List<string>();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				names.Add(property.Name);
			}
			return names;
		}
	}
}
