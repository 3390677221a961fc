using System;
using Microsoft.Extensions.DependencyInjection;

namespace VelraTro
{
    /// <summary>
    /// The application's root services; the application sets RootServices once after it builds its
    /// host.
    /// </summary>
    public static class App
    {
        public static IServiceProvider RootServices { get; set; }

        public static T GetService<T>()
        {
            return RootServices.GetService<T>();
        }
    }
}
