/*
 * Tests Target parsing and writing, and Clear on stored message rows. Target splits text at an
 * ASCII or full-width at sign into namespace and name. A queue replaces the name. Clear assigns an
 * Id only when it is zero, trims names and hashes, and turns null text into empty text.
 */
using VelraTro.CAP.Models;
using Xunit;

namespace VelraTro.CAP.Tests
{
    public class ModelTests
    {
        [Fact]
        public void Target_parses_and_writes_back()
        {
            // Spaces around each part are trimmed. The full-width ＠ also works as the separator.
            var ascii = Target.Create(" shop @orders");
            var fullWidth = Target.Create("shop＠orders");

            Assert.Equal("shop", fullWidth.Namespace);
            Assert.Equal("orders", fullWidth.Name);
            Assert.Equal("shop@orders", ascii.ToString());
            Assert.Equal("shop@orders", fullWidth.ToString());
            // Without a separator there is no namespace, and ToString writes just the name.
            Assert.Equal("orders", Target.Create("orders").ToString());
            // A leading at sign with nothing before it is not split, so the whole text stays the
            // name.
            Assert.Equal("@orders", Target.Create("@orders").Name);
        }

        [Fact]
        public void Queue_takes_the_place_of_the_name()
        {
            // The third argument is a queue. It replaces "orders" as the name and sets IsQueue.
            var target = new Target("shop", "orders", "q1");

            Assert.True(target.IsQueue);
            Assert.Equal("q1", target.Name);
            Assert.Equal("shop@q1", target.ToString());
            Assert.False(Target.Create("shop", "orders").IsQueue);
        }

        [Fact]
        public void Clear_normalises_stored_rows()
        {
            var published = new CapPublished { Name = " orders.created ", Content = null, ContentMd5 = " AB " };
            var received = new CapReceived { Name = "orders.created", Group = "g1" };
            var kept = new CapPublished { Id = 7 };

            published.Clear();
            received.Clear();
            kept.Clear();

            // Clear assigns a new Id when it is zero, and the later row gets the larger one. A
            // preset Id of 7 is kept.
            Assert.NotEqual(0, published.Id);
            Assert.True(received.Id > published.Id);
            Assert.Equal(7, kept.Id);
            Assert.Equal("orders.created", published.Name);
            // Null or unset text fields become empty. The ContentMd5 " AB " is trimmed to "AB".
            Assert.Equal(string.Empty, published.Content);
            Assert.Equal(string.Empty, published.Version);
            Assert.Equal(string.Empty, published.CorrelationId);
            Assert.Equal("AB", published.ContentMd5);
            Assert.Equal("g1", received.Group);
        }
    }
}
