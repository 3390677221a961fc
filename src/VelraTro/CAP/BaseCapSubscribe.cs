/*
 * Base for CAP subscriber classes. It takes an ISubscribeContext from the service provider at
 * construction, exposes it, and converts the context's user id text to a requested type.
 */
using System;
using DotNetCore.CAP;
using Microsoft.Extensions.DependencyInjection;

namespace VelraTro.CAP
{
    public abstract class BaseCapSubscribe : ICapSubscribe
    {
        public BaseCapSubscribe(IServiceProvider service)
        {
            SetContext(service.GetService<ISubscribeContext>());
        }

        protected virtual TUserId GetUserId<TUserId>()
        {
            if (!string.IsNullOrWhiteSpace(Context.UserId))
            {
                return Context.UserId.ChangeType<TUserId>();
            }
            return default;
        }

        protected ISubscribeContext Context { get; private set; }

        internal void SetContext(ISubscribeContext context)
        {
            // Context can be set only once and never to null, so later calls keep the first
            // context.
            if (this.Context == null && context != null)
            {
                this.Context = context;
            }
        }
    }
}
