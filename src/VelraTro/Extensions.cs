using System;
using System.ComponentModel;

namespace VelraTro
{
    public static class Extensions
    {
        public static bool IsEmpty(this long value)
        {
            return value == 0;
        }

        public static bool IsEmpty(this int value)
        {
            return value == 0;
        }

        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool IsEmpty(this DateTime value)
        {
            return value == default;
        }

        /// <summary>
        /// Converts text to T with the invariant culture; text that does not fit T throws.
        /// </summary>
        public static T ChangeType<T>(this string value)
        {
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
        }

        /// <summary>
        /// True for the types that are hashed by their text rather than serialized.
        /// </summary>
        public static bool IsSimpleType(this Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
        }
    }
}
