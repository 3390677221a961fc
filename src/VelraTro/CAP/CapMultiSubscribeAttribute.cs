/*
 * CAP topic attribute whose topic is the prefix followed by the configuration string stored under
 * the given key.
 */
using DotNetCore.CAP.Internal;
using ConfigHelper = VelraTro.Common.ConfigHelper;

namespace VelraTro.CAP
{
    public class CapMultiSubscribeAttribute : TopicAttribute
    {
        public CapMultiSubscribeAttribute(string prefix, string configKey) : base(prefix + ConfigHelper.GetConfigString(configKey))
        {
        }
    }
}
