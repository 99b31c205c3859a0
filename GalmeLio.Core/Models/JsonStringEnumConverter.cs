/*
 * Newtonsoft.Json converter that writes an enum of type T as its name passed through
 * FromCamelToJavaUpper. It reads the value back through FromJavaUpperToCamel and parses it without
 * regard to case.
 */
using GalmeLio.Core.Extensions;
using Newtonsoft.Json;
using System;

namespace GalmeLio.Core.Models
{
    public class JsonStringEnumConverter<T> : JsonConverter where T : struct
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((T)value).ToString().FromCamelToJavaUpper());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null becomes null here, not default(T), and an unknown name makes Enum.Parse
            // throw.
            if (reader.Value == null) return null;

            var mapped  = ((string) reader.Value).FromJavaUpperToCamel();

            var result = (T)Enum.Parse(typeof(T), mapped, true);
            return result;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }
    }
}
