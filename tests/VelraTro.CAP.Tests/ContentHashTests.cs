/*
 * Tests ToMD5, which hashes an object as the MD5 of a canonical JSON string. In that string
 * property names are lowercased and sorted and null members are dropped. Members marked
 * OrderIgnore are left out, whether named by JsonProperty or DataMember, and dates become Unix
 * milliseconds as text. Simple values hash their plain text, and null gives empty text. The file
 * also checks BooleanConverter's loose reading of booleans.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Xunit;

namespace VelraTro.CAP.Tests
{
    public class ContentHashTests
    {
        /// <summary>
        /// First and Second declare the same members in reverse order. They differ only in ignored
        /// members, so they must hash alike.
        /// </summary>
        private class First
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public DateTime At { get; set; }
            public bool Flag { get; set; }
            public string Missing { get; set; }
            [OrderIgnore] public string Hidden { get; set; }
            [JsonProperty("Zed")] [OrderIgnore] public string Z { get; set; }
        }

        private class Second
        {
            [JsonProperty("Zed")] [OrderIgnore] public string Z { get; set; }
            [OrderIgnore] public string Hidden { get; set; }
            public bool Flag { get; set; }
            public DateTime At { get; set; }
            public int Count { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// OrderIgnore must also drop a member renamed through DataMember under a DataContract.
        /// </summary>
        [DataContract]
        private class Contract
        {
            [DataMember(Name = "Zed")] [OrderIgnore] public string Z { get; set; }
            [DataMember] public string A1 { get; set; }
        }

        /// <summary>
        /// Repeats the ignore check on a derived type with no attributes of its own.
        /// </summary>
        private class DerivedContract : Contract
        {
        }

        /// <summary>
        /// Uppercase hex of the UTF-8 bytes' MD5, the same digest form as the library's Encrypt.
        /// </summary>
        private static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));

        [Fact]
        public void Same_data_gives_same_hash_whatever_the_order()
        {
            var at = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            var first = new First { Name = "x", Count = 3, At = at, Flag = true, Hidden = "h1", Z = "z1" };
            var second = new Second { Name = "x", Count = 3, At = at, Flag = true, Hidden = "h2", Z = "z2" };

            // 2024-01-02 03:04:05 UTC is 1704164645000 ms since 1970. Missing is null, so it is
            // dropped. The keys sort as at, count, flag, name.
            Assert.Equal(Md5("{\"at\":\"1704164645000\",\"count\":3,\"flag\":true,\"name\":\"x\"}"), first.ToMD5());
            Assert.Equal(first.ToMD5(), second.ToMD5());
            Assert.Equal(new Contract { A1 = "x", Z = "a" }.ToMD5(), new Contract { A1 = "x", Z = "b" }.ToMD5());
            Assert.Equal(new DerivedContract { A1 = "x", Z = "a" }.ToMD5(), new DerivedContract { A1 = "x", Z = "b" }.ToMD5());
        }

        [Fact]
        public void Simple_values_hash_their_text()
        {
            // A string is hashed as-is, without JSON quotes, giving the well-known MD5 of "abc".
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", "abc".ToMD5());
            Assert.Equal(Md5("5"), 5.ToMD5());
            // Null gives empty text, not the MD5 of empty text.
            Assert.Equal(string.Empty, ((string)null).ToMD5());
            Assert.Equal(string.Empty, ((First)null).ToMD5());
        }

        [Fact]
        public void Boolean_converter_reads_loose_values_and_writes_booleans()
        {
            // "yes", "Y", 1 and "TRUE" read as true; "no" and null read as false. Writing still
            // produces a plain JSON boolean.
            var settings = new JsonSerializerSettings { Converters = { new BooleanConverter() } };

            Assert.True(JsonConvert.DeserializeObject<bool>("\"yes\"", settings));
            Assert.True(JsonConvert.DeserializeObject<bool>("\"Y\"", settings));
            Assert.True(JsonConvert.DeserializeObject<bool>("1", settings));
            Assert.True(JsonConvert.DeserializeObject<bool>("\"TRUE\"", settings));
            Assert.False(JsonConvert.DeserializeObject<bool>("\"no\"", settings));
            Assert.False(JsonConvert.DeserializeObject<bool>("null", settings));
            Assert.Equal("true", JsonConvert.SerializeObject(true, settings));
        }
    }
}
