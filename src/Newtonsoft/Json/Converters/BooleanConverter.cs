/*
 * Json.NET converter for bool that accepts loosely typed flags. JSON booleans pass through
 * unchanged. Any other value becomes true only when its text is "1", "Y", "YES" or "TRUE" in any
 * letter case, and null or any other text becomes false. Writing applies the same truth test, so
 * the output is always a JSON true or false.
 */
using System;

namespace Newtonsoft.Json.Converters
{
    public class BooleanConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null maps to false rather than null, because the result is a plain bool.
            if (reader.TokenType == JsonToken.Null) return false;
            if (reader.TokenType == JsonToken.Boolean) return reader.Value;
            if (reader.Value != null)
            {
                var str = reader.Value.ToString();
                if (!string.IsNullOrWhiteSpace(str))
                {
                    // For example, "yes" or an integer token 1 (text "1") gives true, while "0",
                    // "2" or "on" give false.
                    return str.Equals("1", StringComparison.OrdinalIgnoreCase)
                        || str.Equals("Y", StringComparison.OrdinalIgnoreCase)
                        || str.Equals("YES", StringComparison.OrdinalIgnoreCase)
                        || str.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
                }
            }
            return false;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if (value is null)
            {
                writer.WriteValue(false);
                return;
            }

            if (value is bool)
            {
                writer.WriteValue((bool)value);
                return;
            }

            var str = value.ToString();
            var b = !string.IsNullOrWhiteSpace(str)
                && (str.Equals("1", StringComparison.OrdinalIgnoreCase)
                || str.Equals("Y", StringComparison.OrdinalIgnoreCase)
                || str.Equals("YES", StringComparison.OrdinalIgnoreCase)
                || str.Equals("TRUE", StringComparison.OrdinalIgnoreCase));
            writer.WriteValue(b);
        }
    }
}
