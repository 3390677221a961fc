/*
 * Reads values from a CapHeader by key. The string form returns the stored text, or an empty
 * string when the header object is null or lacks the key. The generic form deserializes that text
 * with the JSON serializer options of the resolved CapOptions.
 */
using System.Text.Json;
using DotNetCore.CAP;
using DotNetCore.CAP.Messages;
using Microsoft.Extensions.Options;
using VelraTro;

namespace DotNetCore.CAP
{
    public static class CapHeaderExtensions
    {
        public static string GetValue(this CapHeader headers, string key)
        {
            if (headers is not null && headers.TryGetValue(key, out var value))
            {
                return value;
            }
            return string.Empty;
        }

        public static TValue GetValue<TValue>(this CapHeader headers, string key)
        {
            var value = GetValue(headers, key);

            // Missing or whitespace-only text returns default(TValue), for example 0 for int, and
            // CapOptions is never resolved in that case.
            if (string.IsNullOrWhiteSpace(value))
            {
                return default;
            }

            var options = App.GetService<IOptions<CapOptions>>();

            return JsonSerializer.Deserialize<TValue>(value, options.Value.JsonSerializerOptions);
        }
    }
}
