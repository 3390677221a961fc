using System;
using Microsoft.Extensions.Configuration;

namespace VelraTro.Common
{
    /// <summary>
    /// The application's settings: appsettings.json beside the program, then environment variables.
    /// Built on first use, without any service provider.
    /// </summary>
    public static class ConfigHelper
    {
        private static readonly Lazy<IConfiguration> _configuration = new Lazy<IConfiguration>(() => new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: true)
            .AddEnvironmentVariables()
            .Build());

        /// <summary>
        /// Null when the key is absent.
        /// </summary>
        public static string GetConfigString(string key)
        {
            return _configuration.Value[key];
        }
    }
}
