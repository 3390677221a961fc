/*
 * Mutable holder for a CAP transaction, exposed as a public field that callers set and read.
 */
using DotNetCore.CAP;

namespace VelraTro.CAP
{
    public sealed class CapTransactionHolder
    {
        public ICapTransaction Transaction;
    }
}
