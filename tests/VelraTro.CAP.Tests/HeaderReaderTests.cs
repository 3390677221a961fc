/*
 * Tests the header readers that CAP carriers share: CapHeader, SubscribeContext, Message and
 * TransportMessage. Each reader looks up one header key and returns its text, or converts it to a
 * number or a JSON-deserialized object. A missing key, null headers or blank text give empty text,
 * zero or null. Blank user ids read as zero, but non-numeric ones throw FormatException on every
 * carrier.
 */
using System;
using System.Collections.Generic;
using DotNetCore.CAP;
using DotNetCore.CAP.Messages;
using Xunit;

namespace VelraTro.CAP.Tests
{
    public class HeaderReaderTests
    {
        public HeaderReaderTests()
        {
            // Reading CapHost.Services forces its Build to run, which sets App.RootServices before
            // each test body.
            _ = CapHost.Services;
        }

        /// <summary>
        /// One value for every header key read below. The user id can be varied to test blank and
        /// non-numeric input.
        /// </summary>
        private static Dictionary<string, string> AllHeaders(string userId = "42") => new Dictionary<string, string>
        {
            [Headers.MessageId] = "m1",
            [Headers.MessageName] = "orders.created",
            [Headers.Group] = "g1",
            [Headers.CorrelationId] = "c1",
            [Headers.CorrelationSequence] = "3",
            [CapHeaders.UserId] = userId,
            [CapHeaders.Namespace] = "shop",
            [CapHeaders.Authorization] = "Bearer t",
            [CapHeaders.Queue] = "q1",
            [CapHeaders.SourceParameter] = "{\"Code\":\"A7\"}",
        };

        [Fact]
        public void CapHeader_reads_text_and_json_values()
        {
            // " " is blank, so reading it as an Order gives null rather than a JSON error.
            var headers = new CapHeader(new Dictionary<string, string> { ["n"] = "5", ["order"] = "{\"Code\":\"A7\"}", ["blank"] = " " });

            Assert.Equal("5", headers.GetValue("n"));
            Assert.Equal(5, headers.GetValue<int>("n"));
            Assert.Equal("A7", headers.GetValue<Order>("order").Code);
            Assert.Null(headers.GetValue<Order>("blank"));
            // An absent key read as int gives 0.
            Assert.Equal(0, headers.GetValue<int>("missing"));
        }

        [Fact]
        public void Missing_key_or_null_headers_give_empty_text()
        {
            // Calling GetValue on a null CapHeader returns empty text instead of throwing.
            CapHeader none = null;
            // A SubscribeContext with no Headers set: text readers give empty, number readers 0,
            // and the source parameter null.
            var empty = new SubscribeContext();

            Assert.Equal(string.Empty, none.GetValue("n"));
            Assert.Equal(string.Empty, new CapHeader(new Dictionary<string, string>()).GetValue("n"));
            Assert.Equal(string.Empty, empty.GetId());
            Assert.Equal(string.Empty, empty.GetNamespace());
            Assert.Equal(0, empty.GetUserId());
            Assert.Equal(0, empty.GetCorrelationSequence());
            Assert.Null(empty.GetSourceParameter<Order>());
            Assert.Equal(string.Empty, new Message(new Dictionary<string, string>(), null).GetQueue());
            Assert.Equal(string.Empty, new TransportMessage(new Dictionary<string, string>(), null).GetAuthorization());
        }

        [Fact]
        public void Subscribe_context_readers()
        {
            // The same headers give the same values through SubscribeContext, Message and
            // TransportMessage in the next three tests.
            var context = new SubscribeContext { Headers = AllHeaders() };

            Assert.Equal("m1", context.GetId());
            Assert.Equal("orders.created", context.GetName());
            Assert.Equal("g1", context.GetGroup());
            Assert.Equal("c1", context.GetCorrelationId());
            // The correlation sequence header "3" is read as the number 3.
            Assert.Equal(3, context.GetCorrelationSequence());
            Assert.Equal(42, context.GetUserId());
            Assert.Equal("shop", context.GetNamespace());
            Assert.Equal("Bearer t", context.GetAuthorization());
            Assert.Equal("q1", context.GetQueue());
            Assert.Equal("A7", context.GetSourceParameter<Order>().Code);
        }

        [Fact]
        public void Message_readers()
        {
            var message = new Message(AllHeaders(), null);

            Assert.Equal(42, message.GetUserId());
            Assert.Equal("shop", message.GetNamespace());
            Assert.Equal("Bearer t", message.GetAuthorization());
            Assert.Equal("q1", message.GetQueue());
            Assert.Equal("A7", message.GetSourceParameter<Order>().Code);
        }

        [Fact]
        public void Transport_message_readers()
        {
            var message = new TransportMessage(AllHeaders(), null);

            Assert.Equal(42, message.GetUserId());
            Assert.Equal("shop", message.GetNamespace());
            Assert.Equal("Bearer t", message.GetAuthorization());
            Assert.Equal("q1", message.GetQueue());
            Assert.Equal("A7", message.GetSourceParameter<Order>().Code);
        }

        [Fact]
        public void Blank_user_id_gives_zero_and_non_numeric_throws()
        {
            // Whitespace or empty user ids give 0 on all three carriers. "abc" throws
            // FormatException instead of giving 0.
            Assert.Equal(0, new SubscribeContext { Headers = AllHeaders(" ") }.GetUserId());
            Assert.Equal(0, new Message(AllHeaders(""), null).GetUserId());
            Assert.Equal(0, new TransportMessage(AllHeaders(" "), null).GetUserId());

            Assert.Throws<FormatException>(() => new SubscribeContext { Headers = AllHeaders("abc") }.GetUserId());
            Assert.Throws<FormatException>(() => new Message(AllHeaders("abc"), null).GetUserId());
            Assert.Throws<FormatException>(() => new TransportMessage(AllHeaders("abc"), null).GetUserId());
        }
    }
}
