// Replacement for LitJson, which the package registry does not serve: only the members UJsonData calls.
// It is not LitJson's code; the work is handed on to System.Text.Json, public fields included.
using System.IO;
using System.Text.Json;

namespace LitJson
{
	public class JsonReader
	{
		internal string m_json;

		public JsonReader(string json) { m_json = json; }
		public JsonReader(TextReader reader) { m_json = reader.ReadToEnd(); }
	}

	public class JsonWriter
	{
		internal TextWriter m_writer;

		public JsonWriter(TextWriter writer) { m_writer = writer; }
		public bool PrettyPrint { get; set; }
	}

	public static class JsonMapper
	{
		static JsonSerializerOptions Options(bool indented)
		{
			return new JsonSerializerOptions { IncludeFields = true, WriteIndented = indented };
		}

		public static T ToObject<T>(JsonReader reader)
		{
			return JsonSerializer.Deserialize<T>(reader.m_json, Options(false));
		}

		public static void ToJson(object obj, JsonWriter writer)
		{
			writer.m_writer.Write(JsonSerializer.Serialize(obj, obj.GetType(), Options(writer.PrettyPrint)));
		}
	}
}
