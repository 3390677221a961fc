/*
 * Data a subscriber reads: the message headers, the message value and the user id as text.
 */
using System.Collections.Generic;
using DotNetCore.CAP;
using Microsoft.Extensions.Options;

namespace VelraTro.CAP
{
    public interface ISubscribeContext
    {
        IDictionary<string, string> Headers { get; set; }

        object Value { get; set; }

        string UserId { get; set; }
    }
}
