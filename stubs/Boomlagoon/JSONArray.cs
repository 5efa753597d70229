// Stand-in for Boomlagoon JSON's JSONArray: a list of JSON values; parsing is done by System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> values = new List<JSONValue>();

		public JSONValue this[int index]
		{
			get { return values[index]; }
			set { values[index] = value; }
		}

		public int Length
		{
			get { return values.Count; }
		}

		public void Add(JSONValue value)
		{
			values.Add(value);
		}

		/// <summary>The JSON text's array; null if the text is not a JSON array.</summary>
		public static JSONArray Parse(string jsonString)
		{
			if (string.IsNullOrEmpty(jsonString)) return null;
			try
			{
				using (var document = JsonDocument.Parse(jsonString))
				{
					return document.RootElement.ValueKind == JsonValueKind.Array ? From(document.RootElement) : null;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		internal static JSONArray From(JsonElement element)
		{
			var array = new JSONArray();
			foreach (var item in element.EnumerateArray()) array.Add(JSONValue.From(item));
			return array;
		}

		public IEnumerator<JSONValue> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>The array written as JSON.</summary>
		public override string ToString()
		{
			var builder = new StringBuilder("[");
			for (int i = 0; i < values.Count; i++)
			{
				if (i > 0) builder.Append(',');
				builder.Append(values[i] == null ? "null" : values[i].ToString());
			}
			return builder.Append(']').ToString();
		}
	}
}
