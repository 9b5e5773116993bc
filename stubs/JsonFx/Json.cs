// Stand-in for JsonFx 1.x's JsonReader and JsonWriter: hands on to System.Text.Json, giving JsonFx's shapes (Dictionary<string,object>, typed arrays, int/long/double).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static object Deserialize(string value)
		{
			using (JsonDocument doc = JsonDocument.Parse(value))
				return Shape(doc.RootElement);
		}

		public static T Deserialize<T>(string value)
		{
			object o = Deserialize(value);
			if (o == null || o is T) return (T)o;
			return JsonSerializer.Deserialize<T>(value, JsonWriter.Options);
		}

		static object Shape(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Shape(p.Value);
					return d;
				case JsonValueKind.Array:
					object[] items = e.EnumerateArray().Select(Shape).ToArray();
					Type t = items.Length > 0 && items[0] != null ? items[0].GetType() : null;
					if (t == null || items.Any(i => i == null || i.GetType() != t)) return items;
					Array typed = Array.CreateInstance(t, items.Length);
					Array.Copy(items, typed, items.Length);
					return typed;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int i32)) return i32;
					if (e.TryGetInt64(out long i64)) return i64;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}

	public class JsonWriter
	{
		internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			Converters = { new JsonStringEnumConverter() },
		};

		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), Options);
		}
	}
}
