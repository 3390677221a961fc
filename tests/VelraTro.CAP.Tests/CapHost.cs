/*
 * Sets up the services a caller's application builds, once per process, and points
 * App.RootServices at them. It also defines one CAP subscriber and the order type it receives.
 * Tests reach this provider through CapHost.Services, so any test that touches it gets App set as
 * a side effect.
 */
using System;
using DotNetCore.CAP;
using Microsoft.Extensions.DependencyInjection;
using VelraTro;
using VelraTro.CAP;

namespace VelraTro.CAP.Tests
{
    /// <summary>
    /// The services a caller's application builds: CAP with the context filter, one subscriber, and
    /// App pointed at the root provider.
    /// </summary>
    public static class CapHost
    {
        /// <summary>
        /// Static readonly, so Build runs once, on first access. Later reads return the same
        /// provider.
        /// </summary>
        public static readonly IServiceProvider Services = Build();

        private static IServiceProvider Build()
        {
            var services = new ServiceCollection();
            services.AddLogging();
            services.AddScoped<ISubscribeContext, SubscribeContext>();
            services.AddTransient<OrderSubscriber>();
            services.AddCap(x => { }).AddSubscribeFilter<SubscribeContextFilter>();
            // App.RootServices is assigned here so code that resolves services through App sees
            // this provider.
            App.RootServices = services.BuildServiceProvider();
            return App.RootServices;
        }
    }

    public class OrderSubscriber : BaseCapSubscribe
    {
        public OrderSubscriber(IServiceProvider service) : base(service)
        {
        }

        /// <summary>
        /// The subscriber tests expect this pair to resolve to the topic "orders.created".
        /// </summary>
        [CapMultiSubscribe("orders.", "Topics:Orders")]
        public string Handle(Order order)
        {
            // The user id and namespace come from the subscribe context, not the order. The
            // invoker tests expect them to be filled from the delivered message's headers.
            return $"{order.Code}|{GetUserId<long>()}|{Context.GetNamespace()}";
        }
    }

    public class Order
    {
        public string Code { get; set; }
    }
}
