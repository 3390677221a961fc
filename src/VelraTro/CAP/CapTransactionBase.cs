/*
 * Base for CAP transactions that buffers messages added during a transaction and hands them to the
 * dispatcher on flush, leaving commit and rollback to subclasses. Messages carrying a delay header
 * go to the scheduler at their sent-time header, and the rest go straight to publishing. Dispose
 * releases the wrapped database transaction when it is disposable.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using DotNetCore.CAP;
using DotNetCore.CAP.Messages;
using DotNetCore.CAP.Persistence;
using DotNetCore.CAP.Transport;

namespace VelraTro.CAP
{
    public abstract class CapTransactionBase : ICapTransaction
    {
        private readonly ConcurrentQueue<MediumMessage> _bufferList;
        private readonly IDispatcher _dispatcher;

        protected CapTransactionBase(IDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            _bufferList = new ConcurrentQueue<MediumMessage>();
        }

        public bool AutoCommit { get; set; }
        public virtual object? DbTransaction { get; set; }

        public virtual void AddToSent(MediumMessage msg)
        {
            // Only queued here; nothing reaches the dispatcher until Flush or FlushAsync runs.
            _bufferList.Enqueue(msg);
        }

        public abstract void Commit();

        public abstract Task CommitAsync(CancellationToken cancellationToken = default);

        public abstract void Rollback();

        public abstract Task RollbackAsync(CancellationToken cancellationToken = default);

        protected virtual void Flush()
        {
            // Blocks the calling thread until FlushAsync finishes, and an exception from the
            // dispatcher is rethrown here.
            FlushAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        protected virtual async Task FlushAsync()
        {
            // Drains until the queue is empty. If another thread takes the last item first,
            // TryDequeue fails and the loop simply checks again.
            while (!_bufferList.IsEmpty)
            {
                if (_bufferList.TryDequeue(out var message))
                {
                    if (message.Origin.Headers.ContainsKey(Headers.DelayTime))
                    {
                        // The schedule time is parsed from the SentTime header as
                        // invariant-culture text, not from the DelayTime value.
                        await _dispatcher.EnqueueToScheduler(message, DateTime.Parse(message.Origin.Headers[Headers.SentTime], CultureInfo.InvariantCulture)).ConfigureAwait(false);
                    }
                    else
                    {
                        await _dispatcher.EnqueueToPublish(message).ConfigureAwait(false);
                    }
                }
            }
        }

        public virtual void Dispose()
        {
            (DbTransaction as IDisposable)?.Dispose();
            // Cleared after disposal, so a second Dispose call finds null and does nothing.
            DbTransaction = null;
        }
    }
}
