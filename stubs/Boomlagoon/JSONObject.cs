// Stand-in for Boomlagoon JSON's JSONObject: named JSON values in the order they were added; parsing is done by System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

		/// <summary>The value under the key; null if there is none.</summary>
		public JSONValue this[string key]
		{
			get
			{
				JSONValue value;
				return values.TryGetValue(key, out value) ? value : null;
			}
			set { values[key] = value; }
		}

		/// <summary>Adds the value, or replaces the one under the same key.</summary>
		public void Add(string key, JSONValue value)
		{
			values[key] = value;
		}

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		/// <summary>The string under the key; null if there is none.</summary>
		public string GetString(string key)
		{
			var value = this[key];
			return value == null ? null : value.Str;
		}

		/// <summary>The object under the key; null if there is none.</summary>
		public JSONObject GetObject(string key)
		{
			var value = this[key];
			return value == null ? null : value.Obj;
		}

		/// <summary>The array under the key; null if there is none.</summary>
		public JSONArray GetArray(string key)
		{
			var value = this[key];
			return value == null ? null : value.Array;
		}

		/// <summary>The JSON text's object; null if the text is not a JSON object.</summary>
		public static JSONObject Parse(string jsonString)
		{
			if (string.IsNullOrEmpty(jsonString)) return null;
			try
			{
				using (var document = JsonDocument.Parse(jsonString))
				{
					return document.RootElement.ValueKind == JsonValueKind.Object ? From(document.RootElement) : null;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		internal static JSONObject From(JsonElement element)
		{
			var obj = new JSONObject();
			foreach (var property in element.EnumerateObject()) obj.Add(property.Name, JSONValue.From(property.Value));
			return obj;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>The object written as JSON.</summary>
		public override string ToString()
		{
			var builder = new StringBuilder("{");
			bool first = true;
			foreach (var pair in values)
			{
				if (!first) builder.Append(',');
				first = false;
				builder.Append(JSONValue.Quote(pair.Key)).Append(':').Append(pair.Value == null ? "null" : pair.Value.ToString());
			}
			return builder.Append('}').ToString();
		}
	}
}
