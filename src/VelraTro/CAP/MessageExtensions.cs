/*
 * Offers the same header readers as for a subscribe context, applied to a CAP Message. It reads
 * the user id as a long, the namespace, authorization and queue as text, and deserializes the
 * source parameter with the CapOptions JSON settings. Missing keys give 0, an empty string or
 * default(TValue). Unlike the context version, Headers is read without a null check.
 */
using System;
using DotNetCore.CAP;
using DotNetCore.CAP.Messages;
using Microsoft.Extensions.Options;

namespace VelraTro.CAP
{
    public static class MessageExtensions
    {
        public static long GetUserId(this Message message)
        {
            long userId = 0;
            if (message.Headers.TryGetValue(CapHeaders.UserId, out var value))
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // Blank text gives 0. Non-numeric text throws FormatException rather than
                    // returning 0.
                    userId = Convert.ToInt64(value);
                }
            }

            return userId;
        }

        public static string GetNamespace(this Message message)
        {
            if (message.Headers.TryGetValue(CapHeaders.Namespace, out var nameSpace))
            {
                return nameSpace;
            }
            return string.Empty;
        }

        public static string GetAuthorization(this Message message)
        {
            if (message.Headers.TryGetValue(CapHeaders.Authorization, out var authorization))
            {
                return authorization;
            }
            return string.Empty;
        }

        public static string GetQueue(this Message message)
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
        public static TValue GetSourceParameter<TValue>(this Message message)
        {
            // Whitespace-only text is treated like a missing header and returns default(TValue).
            if (message.Headers.TryGetValue(CapHeaders.SourceParameter, out var value) && !string.IsNullOrWhiteSpace(value))
            {
                var options = App.GetService<IOptions<CapOptions>>();

                return System.Text.Json.JsonSerializer.Deserialize<TValue>(value, options.Value.JsonSerializerOptions);
            }
            return default;
        }
    }
}
