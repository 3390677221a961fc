using System;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Keeps a property or field out of the content hash; see OrderContractResolver.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class OrderIgnoreAttribute : Attribute
    {
    }
}
