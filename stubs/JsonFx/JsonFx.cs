// Stand-in for JsonFx (JsonFx.Json), which no registry serves: the reader and writer members the game's
// JSON serializer calls, handing on to Newtonsoft.Json. Objects are read back as
// Dictionary<string, object>, arrays as List<object>.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    public class JsonWriterSettings
    {
        public bool PrettyPrint { get; set; }
    }

    public class JsonWriter
    {
        public JsonWriter(Stream output)
        {
            TextWriter = new StreamWriter(output, new UTF8Encoding(false), 1024, true);
            Settings = new JsonWriterSettings();
        }

        public JsonWriterSettings Settings { get; private set; }

        public TextWriter TextWriter { get; private set; }

        public void Write(object value)
        {
            var serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                Formatting = Settings.PrettyPrint ? Formatting.Indented : Formatting.None,
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
            });
            serializer.Serialize(TextWriter, value);
        }
    }

    public class JsonReader
    {
        private readonly Stream m_input;

        public JsonReader(Stream input)
        {
            m_input = input;
        }

        public T Deserialize<T>()
        {
            using (var reader = new JsonTextReader(new StreamReader(m_input, Encoding.UTF8, true, 1024, true)))
            {
                reader.DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind;
                // The parsed value is only cast, not converted. JsonFx coerces it into T, but here
                // a class type throws InvalidCastException. JSON integers also arrive as boxed
                // long, so a T of int fails too.
                return (T)ToObject(JToken.ReadFrom(reader));
            }
        }

        private static object ToObject(JToken _token)
        {
            var obj = _token as JObject;
            if (obj != null)
                return obj.Properties().ToDictionary(_property => _property.Name, _property => ToObject(_property.Value));
            var array = _token as JArray;
            if (array != null)
                return array.Select(ToObject).ToList();
            return ((JValue)_token).Value;
        }
    }
}
