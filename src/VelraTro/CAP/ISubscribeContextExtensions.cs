/*
 * Reads CAP headers from a subscribe context. It covers CAP's standard ones (message id, name,
 * group, correlation id and sequence) and this program's own (user id, namespace, authorization,
 * queue and source parameter). Each method returns a neutral value (an empty string, zero or
 * default) when Headers is null or lacks the key. The source parameter is deserialized with the
 * JSON options of the resolved CapOptions.
 */
using System;
using DotNetCore.CAP;
using DotNetCore.CAP.Messages;
using Microsoft.Extensions.Options;

namespace VelraTro.CAP
{
    public static class ISubscribeContextExtensions
    {
        public static string GetId(this ISubscribeContext context)
        {
            if (context.Headers != null && context.Headers.TryGetValue(Headers.MessageId, out var messageId))
            {
                return messageId;
            }
            return string.Empty;
        }

        public static string GetName(this ISubscribeContext context)
        {
            if (context.Headers != null && context.Headers.TryGetValue(Headers.MessageName, out var messageName))
            {
                return messageName;
            }
            return string.Empty;
        }

        public static string GetGroup(this ISubscribeContext context)
        {
            if (context.Headers != null && context.Headers.TryGetValue(Headers.Group, out var group))
            {
                return group;
            }
            return string.Empty;
        }

        public static string GetCorrelationId(this ISubscribeContext context)
        {
            if (context.Headers != null && context.Headers.TryGetValue(Headers.CorrelationId, out var correlationId))
            {
                return correlationId;
            }
            return string.Empty;
        }

        public static int GetCorrelationSequence(this ISubscribeContext context)
        {
            var seq = 0;
            if (context.Headers != null && context.Headers.TryGetValue(Headers.CorrelationSequence, out var correlationSequence))
            {
                // Non-numeric text such as "abc" also yields 0, the same as a missing header, so a
                // 0 result cannot tell those cases apart.
                if (int.TryParse(correlationSequence, out seq))
                {
                    return seq;
                }
            }

            return 0;
        }

        /// <summary>
        /// Reads this program's own user id header, not one of CAP's.
        /// </summary>
        public static long GetUserId(this ISubscribeContext context)
        {
            long userId = 0;
            if (context.Headers != null && context.Headers.TryGetValue(CapHeaders.UserId, out var value))
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // Blank text gives 0. Otherwise this conversion has no guard, unlike the
                    // sequence reader: text such as "abc" throws FormatException, and a value
                    // beyond long's range throws OverflowException.
                    userId = Convert.ToInt64(value);
                }
            }

            return userId;
        }

        public static string GetNamespace(this ISubscribeContext context)
        {
            if (context.Headers != null && context.Headers.TryGetValue(CapHeaders.Namespace, out var nameSpace))
            {
                return nameSpace;
            }
            return string.Empty;
        }

        public static string GetAuthorization(this ISubscribeContext context)
        {
            if (context.Headers != null && context.Headers.TryGetValue(CapHeaders.Authorization, out var authorization))
            {
                return authorization;
            }
            return string.Empty;
        }

        public static string GetQueue(this ISubscribeContext context)
        {
            if (context.Headers != null && context.Headers.TryGetValue(CapHeaders.Queue, out var queue))
            {
                return queue;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取原始参数
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="context"></param>
        /// <returns></returns>
        public static TValue GetSourceParameter<TValue>(this ISubscribeContext context)
        {
            // Whitespace-only text counts as missing and gives default(TValue) without resolving
            // CapOptions. Otherwise the text is parsed as JSON for TValue, and malformed JSON
            // throws JsonException.
            if (context.Headers != null && context.Headers.TryGetValue(CapHeaders.SourceParameter, out var value) && !string.IsNullOrWhiteSpace(value))
            {
                var options = App.GetService<IOptions<CapOptions>>();

                return System.Text.Json.JsonSerializer.Deserialize<TValue>(value, options.Value.JsonSerializerOptions);
            }
            return default;
        }
    }
}
