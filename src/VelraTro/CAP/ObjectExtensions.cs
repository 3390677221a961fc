/*
 * Produces uppercase MD5.Encrypt text for a value. Value types and simple types pass their
 * ToString text, and other objects pass their JSON form. The JSON uses shared settings built on
 * first use: camel-case properties ordered by Order and then by name, no null or default members,
 * and the date and bool converters. Equal content therefore gives the same text regardless of
 * property declaration order.
 */
using System;
using DotNetCore.CAP.Messages;
using VelraTro.Common.DEncrypt;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace VelraTro.CAP
{
    public static class ObjectExtensions
    {
        private static JsonSerializerSettings _orderSerializerSettings;

        private static JsonSerializerSettings OrderSerializerSettings
        {
            get
            {
                if (_orderSerializerSettings == null)
                {
                    _orderSerializerSettings = new JsonSerializerSettings
                    {
                        ContractResolver = OrderContractResolver.Instance,
                        Formatting = Formatting.None,
                        TypeNameHandling = TypeNameHandling.None,
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                        DefaultValueHandling = DefaultValueHandling.Ignore,
                        NullValueHandling = NullValueHandling.Ignore,
                        DateTimeZoneHandling = DateTimeZoneHandling.Local
                    };

                    // Dates are written as Unix millisecond strings and bools as true or false,
                    // instead of Json.NET's default forms.
                    _orderSerializerSettings.Converters.Add(new JsonDateTimeConverter());
                    _orderSerializerSettings.Converters.Add(new BooleanConverter());
                }

                return _orderSerializerSettings;
            }
        }

        public static string ToMD5<T>(this T obj)
        {
            var type = typeof(T);

            if (type.IsValueType)
            {
                // A value type never reaches the null checks below; for example, 42 passes the
                // text "42".
                return MD5.Encrypt(obj.ToString()).ToUpper();
            }

            if (type.IsSimpleType())
            {
                if (obj == null)
                {
                    return string.Empty;
                }

                return MD5.Encrypt(obj.ToString()).ToUpper();
            }

            if (obj == null)
            {
                return string.Empty;
            }

            // Members at their default value, such as 0, false or null, are left out of the JSON,
            // so they do not affect the result.
            return MD5.Encrypt(Newtonsoft.Json.JsonConvert.SerializeObject(obj, OrderSerializerSettings))?.ToUpper();
        }
    }
}
