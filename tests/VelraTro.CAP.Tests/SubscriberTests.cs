/*
 * Runs OrderSubscriber through CAP's own selector and invoker, using the services CapHost builds.
 * The subscribe-context filter fills the scoped context from the message headers. The handler's
 * result proves that the body, user id and namespace all reached it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DotNetCore.CAP.Internal;
using DotNetCore.CAP.Messages;
using DotNetCore.CAP.Persistence;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace VelraTro.CAP.Tests
{
    public class SubscriberTests
    {
        [Fact]
        public async Task Subscriber_under_configured_topic_reads_its_filled_context()
        {
            var selector = CapHost.Services.GetRequiredService<IConsumerServiceSelector>();
            // Exactly one candidate must come from OrderSubscriber. Its topic is resolved from the
            // prefix and the configured name.
            var descriptor = selector.SelectCandidates().Single(d => d.ImplTypeInfo == typeof(OrderSubscriber));
            Assert.Equal("orders.created", descriptor.TopicName);

            var headers = new Dictionary<string, string>
            {
                [Headers.MessageId] = "1",
                [Headers.MessageName] = descriptor.TopicName,
                [CapHeaders.UserId] = "42",
                [CapHeaders.Namespace] = "shop",
            };
            // The order is the message body. User id and namespace travel only as headers.
            var message = new MediumMessage { Origin = new Message(headers, new Order { Code = "A7" }) };

            var invoker = CapHost.Services.GetRequiredService<ISubscribeInvoker>();
            // The invoker runs the subscribe filter before the handler, which is how the context
            // gets its values.
            var result = await invoker.InvokeAsync(new ConsumerContext(descriptor, message));

            // "A7" comes from the body, and 42 and "shop" from the headers through the context.
            Assert.Equal("A7|42|shop", result.Result);
        }
    }
}
