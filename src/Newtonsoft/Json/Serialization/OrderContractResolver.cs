using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Linq;

namespace Newtonsoft.Json.Serialization
{
    /// <summary>
    /// Contract resolver used for content hashing: camelCase names, a stable property order, and
    /// members marked OrderIgnore left out of the output.
    /// </summary>
    public class OrderContractResolver : DefaultContractResolver
    {
        public OrderContractResolver()
        {
            NamingStrategy = new CamelCaseNamingStrategy();
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            // Read before the base call so the names go through the same name resolution as
            // the properties they are matched against.
            IList<string> orderIgnorePropertyNames = GetOrderIgnorePropertyNames(type);

            // The alphabetical sort comes first; the stable OrderBy below keeps this order among
            // properties with equal Order.
            List<JsonProperty> props = base
                    .CreateProperties(type, memberSerialization)
                    .OrderBy(p => p.PropertyName)
                    .ToList();

            // A property with no explicit Order sorts as if its Order were the property count.
            // With 5 properties, an unordered one gets key 5, so an explicit Order of 0 to 4 comes
            // before it.
            int count = props.Count;
            props = props
                    .OrderBy(p => p.Order.GetValueOrDefault(count))
                    .ToList();

            if (orderIgnorePropertyNames != null && orderIgnorePropertyNames.Count > 0)
            {
                // A property that is already ignored stays ignored; this step only adds ignores,
                // never removes them.
                props.ForEach(p =>
                {
                    if (!p.Ignored)
                    {
                        p.Ignored = orderIgnorePropertyNames.Contains(p.PropertyName);
                    }
                });
            }

            return props;
        }

        /// <summary>
        /// Returns null when no member has OrderIgnore, and the caller treats that like an empty
        /// list.
        /// </summary>
        private IList<string> GetOrderIgnorePropertyNames(Type type)
        {
            IList<string> names = null;
            List<MemberInfo> serializableMembers = this.GetSerializableMembers(type);
            if (serializableMembers == null)
            {
                throw new JsonSerializationException("无法获取类型的可序列化成员列表。");
            }

            // DataContract is not inherited as an attribute, so the base types are looked at too,
            // as Json.NET does.
            DataContractAttribute dataContractAttribute = null;
            for (Type current = type; dataContractAttribute == null && current != null; current = current.BaseType)
            {
                dataContractAttribute = current.GetCustomAttribute<DataContractAttribute>(false);
            }

            foreach (MemberInfo member in serializableMembers)
            {
                if (member == null) continue;

                OrderIgnoreAttribute orderIgnoreAttribute = member.GetCustomAttribute<OrderIgnoreAttribute>(true);
                if (orderIgnoreAttribute == null) continue;

                if (names == null)
                {
                    names = new List<string>();
                }

                string name = GetDataMemberName(dataContractAttribute, member);
                names.Add(GetPropertyName(type, member, name));
            }

            return names;
        }

        /// <summary>
        /// Name priority: a non-empty JsonProperty name first, then the DataMember name, then the
        /// member name. A specified name goes through the naming strategy as Json.NET passes it
        /// (kept as given unless the strategy overrides specified names); the member name is
        /// camel-cased.
        /// </summary>
        private string GetPropertyName(Type type, MemberInfo member, string name)
        {
            JsonPropertyAttribute attribute = member.GetCustomAttribute<JsonPropertyAttribute>(true);

            if (attribute != null && !string.IsNullOrEmpty(attribute.PropertyName))
            {
                return NamingStrategy.GetPropertyName(attribute.PropertyName, true);
            }

            if (!string.IsNullOrWhiteSpace(name))
            {
                return NamingStrategy.GetPropertyName(name, true);
            }

            return ResolvePropertyName(member.Name);
        }

        /// <summary>
        /// A DataMember name counts only when the type or a base type carries DataContract; otherwise
        /// null.
        /// </summary>
        private string GetDataMemberName(DataContractAttribute dataContractAttribute, MemberInfo member)
        {
            string name = null;

            if (dataContractAttribute != null)
            {
                DataMemberAttribute dataMemberAttribute = member.GetCustomAttribute<DataMemberAttribute>(true);
                if (dataMemberAttribute != null && !string.IsNullOrEmpty(dataMemberAttribute.Name))
                {
                    name = dataMemberAttribute.Name;
                }
            }

            return name;
        }

        /// <summary>
        /// A single shared instance, so contract caching lasts across every hash computed.
        /// </summary>
        internal static IContractResolver Instance { get; } = new OrderContractResolver();
    }
}
