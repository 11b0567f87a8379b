// Stand-in for the SimpleJson parser: JSON text to JsonObject, JsonArray, string, double, bool
// and null, read with System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public static class SimpleJson
{
	public class JsonArray : List<object> { }

	public class JsonObject
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public Dictionary<string, object> GetDictionary() { return m_Values; }
	}

	public static object DeserializeObject(string json)
	{
		using (JsonDocument doc = JsonDocument.Parse(json))
		{
			return Read(doc.RootElement);
		}
	}

	static object Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
			{
				JsonObject obj = new JsonObject();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					obj.GetDictionary()[p.Name] = Read(p.Value);
				}
				return obj;
			}
			case JsonValueKind.Array:
			{
				JsonArray array = new JsonArray();
				foreach (JsonElement item in e.EnumerateArray())
				{
					array.Add(Read(item));
				}
				return array;
			}
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
