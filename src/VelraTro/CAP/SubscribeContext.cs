/*
 * Plain settable implementation of ISubscribeContext holding headers, value and user id text, with
 * no logic.
 */
using System.Collections.Generic;

namespace VelraTro.CAP
{
    public class SubscribeContext : ISubscribeContext
    {
        public IDictionary<string, string> Headers { get; set; }

        public object Value { get; set; }

        public string UserId { get; set; }
    }
}
