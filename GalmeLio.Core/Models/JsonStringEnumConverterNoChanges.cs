/*
 * Newtonsoft.Json converter that stores an enum of type T under its plain ToString name and parses
 * it back without regard to case, with no name mapping.
 */
using System;
using GalmeLio.Core.Extensions;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models
{
    public class JsonStringEnumConverterNoChanges<T> : JsonConverter where T : struct
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((T)value).ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Unlike the mapping converter, a JSON null yields default(T), which is the enum's
            // zero value.
            if (reader.Value == null) return default(T);

            var result = (T)Enum.Parse(typeof(T), (string)reader.Value, true);
            return result;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }
    }
}
