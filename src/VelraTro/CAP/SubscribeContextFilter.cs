using System.Threading.Tasks;
using DotNetCore.CAP.Filter;

namespace VelraTro.CAP
{
    /// <summary>
    /// Fills the scoped ISubscribeContext from the delivered message before the subscriber runs.
    /// Register SubscribeContext as a scoped ISubscribeContext and add this with AddSubscribeFilter.
    /// </summary>
    public class SubscribeContextFilter : SubscribeFilter
    {
        private readonly ISubscribeContext _context;

        public SubscribeContextFilter(ISubscribeContext context)
        {
            _context = context;
        }

        public override Task OnSubscribeExecutingAsync(ExecutingContext context)
        {
            var message = context.DeliverMessage;
            _context.Headers = message.Headers;
            _context.Value = message.Value;
            _context.UserId = message.Headers.TryGetValue(CapHeaders.UserId, out var userId) ? userId : null;
            return Task.CompletedTask;
        }
    }
}
