/*
 * Tests CapTransactionBase against a dispatcher that only records what reaches it. FlushOnCommit
 * maps both commits to the base class's flush. Messages added with AddToSent therefore stay
 * buffered until a commit. On flush, messages carrying a delay header go to the scheduler and the
 * rest go to publish. Disposing the transaction also disposes and clears whatever object it holds
 * as DbTransaction.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DotNetCore.CAP.Internal;
using DotNetCore.CAP.Messages;
using DotNetCore.CAP.Persistence;
using DotNetCore.CAP.Transport;
using Xunit;

namespace VelraTro.CAP.Tests
{
    public class CapTransactionBaseTests
    {
        /// <summary>
        /// Keeps published and scheduled messages in lists for assertions. Execution is never
        /// expected on the publish side, so that path throws.
        /// </summary>
        private class RecordingDispatcher : IDispatcher
        {
            public readonly List<MediumMessage> Published = new List<MediumMessage>();
            public readonly List<(MediumMessage, DateTime)> Scheduled = new List<(MediumMessage, DateTime)>();

            public ValueTask EnqueueToPublish(MediumMessage message)
            {
                Published.Add(message);
                return ValueTask.CompletedTask;
            }

            public ValueTask EnqueueToExecute(MediumMessage message, ConsumerExecutorDescriptor descriptor = null) => throw new NotSupportedException();

            public Task EnqueueToScheduler(MediumMessage message, DateTime publishTime, object transaction = null)
            {
                Scheduled.Add((message, publishTime));
                return Task.CompletedTask;
            }

            public ValueTask StartAsync(CancellationToken stoppingToken) => ValueTask.CompletedTask;
            public void Dispose() { }
        }

        /// <summary>
        /// Rollback does nothing, so only Commit and CommitAsync move buffered messages to the
        /// dispatcher.
        /// </summary>
        private class FlushOnCommit : CapTransactionBase
        {
            public FlushOnCommit(IDispatcher dispatcher) : base(dispatcher)
            {
            }

            public override void Commit() => Flush();
            public override Task CommitAsync(CancellationToken cancellationToken = default) => FlushAsync();
            public override void Rollback() { }
            public override Task RollbackAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
        }

        /// <summary>
        /// Records whether Dispose was called, so the test can see CapTransactionBase dispose the
        /// object it holds.
        /// </summary>
        private class DbTransaction : IDisposable
        {
            public bool Disposed;
            public void Dispose() => Disposed = true;
        }

        /// <summary>
        /// Builds a message with only headers and a null body. A repeated key keeps its last value.
        /// </summary>
        private static MediumMessage Message(params (string, string)[] headers)
        {
            var values = new Dictionary<string, string>();
            foreach (var (key, value) in headers) values[key] = value;
            return new MediumMessage { Origin = new Message(values, null) };
        }

        [Fact]
        public async Task Flush_schedules_delayed_messages_and_publishes_the_rest()
        {
            var dispatcher = new RecordingDispatcher();
            var transaction = new FlushOnCommit(dispatcher);
            // The expected schedule time below is the SentTime value, 10:30. The five-minute delay
            // is not added to it.
            var delayed = Message((Headers.DelayTime, "00:05:00"), (Headers.SentTime, "12/13/2026 10:30:00"));
            var plain = Message((Headers.MessageId, "1"));

            transaction.AddToSent(delayed);
            transaction.AddToSent(plain);
            // Nothing reaches the dispatcher before commit.
            Assert.Empty(dispatcher.Published);

            await transaction.CommitAsync();

            Assert.Equal((delayed, new DateTime(2026, 12, 13, 10, 30, 0)), Assert.Single(dispatcher.Scheduled));
            Assert.Same(plain, Assert.Single(dispatcher.Published));

            // The first flush emptied the buffer. This commit publishes only the new message, so
            // the count becomes 2, not 3.
            transaction.AddToSent(Message());
            transaction.Commit();
            Assert.Equal(2, dispatcher.Published.Count);
        }

        [Fact]
        public void Dispose_disposes_the_database_transaction()
        {
            var db = new DbTransaction();
            var transaction = new FlushOnCommit(new RecordingDispatcher()) { DbTransaction = db };

            transaction.Dispose();

            Assert.True(db.Disposed);
            // Dispose both disposes the held object and sets the property to null.
            Assert.Null(transaction.DbTransaction);
        }
    }
}
