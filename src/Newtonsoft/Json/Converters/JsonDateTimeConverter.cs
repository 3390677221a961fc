/*
 * Json.NET converter that reads dates from JSON date tokens, Unix millisecond numbers (as integers
 * or numeric strings) or date text, and returns local DateTime values. Writing turns DateTime or
 * DateTimeOffset into a string of Unix milliseconds. Blank, unparseable or failing input does not
 * throw on read: it yields SqlDateTime.MinValue, and any exception is traced. On write, values
 * earlier than SqlDateTime.MinValue are raised to it before conversion.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Newtonsoft.Json.Converters
{
    internal class JsonDateTimeConverter : DateTimeConverterBase
    {
        /// <summary>
        /// Accepts only an optional sign followed by digits, so "12.5" or " 12" are not read as
        /// milliseconds and go to date-text parsing instead.
        /// </summary>
        private const string REGEX_NUMBERIC = @"^[+-]?[0-9]+$";

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;

            if (reader.TokenType == JsonToken.Date)
            {
                // Zoneless date text is taken as local time, as on the date text path below.
                var datetime = (DateTime)reader.Value!;
                return datetime.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(datetime, DateTimeKind.Local) : datetime.ToLocalTime();
            }

            try
            {
                if (reader.TokenType == JsonToken.Integer)
                {
                    var milliseconds = reader.Value != null ? (long)reader.Value : 0;
                    return ToDateTime(milliseconds);
                }

                if (reader.TokenType == JsonToken.String)
                {
                    var str = reader.Value?.ToString() ?? string.Empty;
                    if (string.IsNullOrWhiteSpace(str))
                    {
                        // Blank text maps to the SQL minimum date, not to null.
                        return SqlDateTime.MinValue.Value;
                    }

                    if (IsNumeric(str))
                    {
                        // For example, "0" is read as zero milliseconds after the Unix epoch and
                        // returned as local time. A number outside DateTimeOffset's range throws
                        // and ends in the catch below.
                        var milliseconds = Convert.ToInt64(str);
                        return ToDateTime(milliseconds);
                    }

                    // Text with no zone is taken as local (AssumeLocal), and text with an offset
                    // is moved to local by ToLocalTime. Parsing follows the current culture, so
                    // the same text can read differently under different cultures.
                    if (DateTime.TryParse(str, CultureInfo.CurrentCulture.DateTimeFormat, DateTimeStyles.AssumeLocal, out var datetime))
                    {
                        return datetime.ToLocalTime();
                    }

                    return SqlDateTime.MinValue.Value;
                }
            }
            catch(Exception ex)
            {
                Trace.TraceError($"DateTime转换失败: {ex.Message}");
            }

            return SqlDateTime.MinValue.Value;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            long milliseconds;

            if (value is DateTime)
            {
                var datetime = (DateTime)value;
                // The clamp runs before the DateTimeOffset is built. That constructor uses the
                // local offset for Local or Unspecified kinds and zero for Utc.
                datetime = datetime < SqlDateTime.MinValue.Value ? SqlDateTime.MinValue.Value : datetime;
                milliseconds = new DateTimeOffset(datetime).ToUnixTimeMilliseconds();
            }
            else if (value is DateTimeOffset)
            {
                var datetimeOffset = (DateTimeOffset)value;
                // Compares the offset's clock time, not its UTC instant. A lower value is replaced
                // by SqlDateTime.MinValue, which converts implicitly to a DateTimeOffset at the
                // local offset.
                datetimeOffset = datetimeOffset.DateTime < SqlDateTime.MinValue.Value ? SqlDateTime.MinValue.Value : datetimeOffset;
                milliseconds = datetimeOffset.ToUnixTimeMilliseconds();
            }
            else
            {
                throw new ArgumentException("不支持的日期类型。只支持DateTime和DateTimeOffset。", nameof(value));
            }

            // Milliseconds are written as a JSON string, for example "0" for the epoch, which
            // ReadJson's string path reads back through IsNumeric.
            writer.WriteValue($"{milliseconds}");
        }

        private bool IsNumeric(string input)
        {
            return Regex.IsMatch(input, REGEX_NUMBERIC);
        }

        /// <summary>
        /// Treats the number as milliseconds since the Unix epoch in UTC and returns the local
        /// clock time. The result's Kind is Unspecified because it comes from
        /// DateTimeOffset.DateTime.
        /// </summary>
        private DateTime ToDateTime(long milliseconds)
        {
            var datetime = DateTimeOffset.FromUnixTimeMilliseconds(milliseconds);
            datetime = datetime.ToLocalTime();
            return datetime.DateTime;
        }
    }
}
