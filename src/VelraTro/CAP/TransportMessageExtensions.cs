/*
 * Offers header readers for a CAP TransportMessage that mirror those for Message. It parses the
 * user id to a long, reads the namespace, authorization and queue as text, and deserializes the
 * source parameter with the CapOptions JSON settings. Missing keys give 0, an empty string or
 * default(TValue). Blank user id or source parameter text counts as missing.
 */
using System;
using DotNetCore.CAP;
using DotNetCore.CAP.Messages;
using Microsoft.Extensions.Options;

namespace VelraTro.CAP
{
    public static class TransportMessageExtensions
    {
        public static long GetUserId(this TransportMessage message)
        {
            long userId = 0;
            if (message.Headers.TryGetValue(CapHeaders.UserId, out var value))
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // Non-numeric text throws FormatException rather than returning 0, and a value
                    // beyond long's range throws OverflowException.
                    userId = Convert.ToInt64(value);
                }
            }

            return userId;
        }

        public static string GetNamespace(this TransportMessage message)
        {
            if (message.Headers.TryGetValue(CapHeaders.Namespace, out var nameSpace))
            {
                return nameSpace;
            }
            return string.Empty;
        }

        public static string GetAuthorization(this TransportMessage message)
        {
            if (message.Headers.TryGetValue(CapHeaders.Authorization, out var authorization))
            {
                return authorization;
            }
            return string.Empty;
        }

        public static string GetQueue(this TransportMessage message)
        {
            if (message.Headers.TryGetValue(CapHeaders.Queue, out var queue))
            {
                return queue;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取原始参数
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="message"></param>
        /// <returns></returns>
        public static TValue GetSourceParameter<TValue>(this TransportMessage message)
        {
            if (message.Headers.TryGetValue(CapHeaders.SourceParameter, out var value) && !string.IsNullOrWhiteSpace(value))
            {
                // CapOptions is resolved only when there is text to parse, so messages without a
                // source parameter never touch the service lookup.
                var options = App.GetService<IOptions<CapOptions>>();

                return System.Text.Json.JsonSerializer.Deserialize<TValue>(value, options.Value.JsonSerializerOptions);
            }
            return default;
        }
    }
}
