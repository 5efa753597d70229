// Stand-in for Boomlagoon JSON's JSONValue: one JSON value (string, number, object, array, boolean or null).
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; set; }
		public double Number { get; set; }
		public JSONObject Obj { get; set; }
		public JSONArray Array { get; set; }
		public bool Boolean { get; set; }

		public JSONValue(JSONValueType type)
		{
			Type = type;
		}

		public JSONValue(string str)
		{
			Type = JSONValueType.String;
			Str = str;
		}

		public JSONValue(double number)
		{
			Type = JSONValueType.Number;
			Number = number;
		}

		public JSONValue(JSONObject obj)
		{
			Type = obj == null ? JSONValueType.Null : JSONValueType.Object;
			Obj = obj;
		}

		public JSONValue(JSONArray array)
		{
			Type = array == null ? JSONValueType.Null : JSONValueType.Array;
			Array = array;
		}

		public JSONValue(bool boolean)
		{
			Type = JSONValueType.Boolean;
			Boolean = boolean;
		}

		public static implicit operator JSONValue(string str) { return new JSONValue(str); }
		public static implicit operator JSONValue(double number) { return new JSONValue(number); }
		public static implicit operator JSONValue(JSONObject obj) { return new JSONValue(obj); }
		public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }
		public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }

		/// <summary>The value written as JSON.</summary>
		public override string ToString()
		{
			switch (Type)
			{
				case JSONValueType.String: return Str == null ? "null" : Quote(Str);
				case JSONValueType.Number: return Number.ToString("R", CultureInfo.InvariantCulture);
				case JSONValueType.Object: return Obj.ToString();
				case JSONValueType.Array: return Array.ToString();
				case JSONValueType.Boolean: return Boolean ? "true" : "false";
				default: return "null";
			}
		}

		internal static string Quote(string text)
		{
			var builder = new StringBuilder("\"");
			foreach (char c in text)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ') builder.Append("\\u").Append(((int)c).ToString("x4"));
						else builder.Append(c);
						break;
				}
			}
			return builder.Append('"').ToString();
		}

		/// <summary>Turns a parsed System.Text.Json element into a value.</summary>
		internal static JSONValue From(System.Text.Json.JsonElement element)
		{
			switch (element.ValueKind)
			{
				case System.Text.Json.JsonValueKind.String: return new JSONValue(element.GetString());
				case System.Text.Json.JsonValueKind.Number: return new JSONValue(element.GetDouble());
				case System.Text.Json.JsonValueKind.True: return new JSONValue(true);
				case System.Text.Json.JsonValueKind.False: return new JSONValue(false);
				case System.Text.Json.JsonValueKind.Object: return new JSONValue(JSONObject.From(element));
				case System.Text.Json.JsonValueKind.Array: return new JSONValue(JSONArray.From(element));
				default: return new JSONValue(JSONValueType.Null);
			}
		}
	}
}
