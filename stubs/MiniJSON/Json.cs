// Stand-in for the two MiniJSON copies that the game's mail and event services embed
// (Melsatra.MailService.MiniJSON.Json, Melsatra.EventService.MiniJSON.Json): Deserialize gives
// Dictionary<string,object>, List<object>, string, long, double, bool or null (null for bad
// input) and Serialize writes those back, as MiniJSON does; System.Text.Json does the parsing.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	/// <summary>The conversion both Json classes hand on to.</summary>
	internal static class MiniJson
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try {
				using (var document = JsonDocument.Parse(json))
					return ToObject(document.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object ToObject(JsonElement element)
		{
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (var property in element.EnumerateObject())
					dict[property.Name] = ToObject(property.Value);
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (var item in element.EnumerateArray())
					list.Add(ToObject(item));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long integer;
				if (element.TryGetInt64(out integer))
					return integer;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (var stream = new MemoryStream()) {
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(writer, obj);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter writer, object value)
		{
			if (value == null) {
				writer.WriteNullValue();
			} else if (value is string || value is char) {
				writer.WriteStringValue(value.ToString());
			} else if (value is bool) {
				writer.WriteBooleanValue((bool)value);
			} else if (value is IDictionary) {
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value) {
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
			} else if (value is IList) {
				writer.WriteStartArray();
				foreach (var item in (IList)value)
					Write(writer, item);
				writer.WriteEndArray();
			} else if (value is float || value is double || value is decimal) {
				writer.WriteRawValue(System.Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			} else if (value is sbyte || value is byte || value is short || value is ushort || value is int
				|| value is uint || value is long || value is ulong) {
				writer.WriteRawValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
			} else {
				writer.WriteStringValue(value.ToString());
			}
		}
	}
}

namespace Melsatra.MailService.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return global::MiniJSON.MiniJson.Deserialize(json);
		}

		public static string Serialize(object obj)
		{
			return global::MiniJSON.MiniJson.Serialize(obj);
		}
	}
}

namespace Melsatra.EventService.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return global::MiniJSON.MiniJson.Deserialize(json);
		}

		public static string Serialize(object obj)
		{
			return global::MiniJSON.MiniJson.Serialize(obj);
		}
	}
}
