using System;

namespace VelraTro
{
    /// <summary>
    /// 64-bit ids: milliseconds since 2020-01-01 UTC, then a 22-bit sequence within the millisecond.
    /// Ids only increase, even when the clock steps back.
    /// </summary>
    public static class SnowflakeHelper
    {
        private const int SequenceBits = 22;
        private static readonly DateTimeOffset Epoch = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);
        private static readonly object _lock = new object();
        private static long _lastId;

        public static long GetId()
        {
            lock (_lock)
            {
                var id = (DateTimeOffset.UtcNow - Epoch).Ticks / TimeSpan.TicksPerMillisecond << SequenceBits;
                _lastId = id > _lastId ? id : _lastId + 1;
                return _lastId;
            }
        }
    }
}
