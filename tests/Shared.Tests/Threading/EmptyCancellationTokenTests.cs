/*
 * Checks that the shared empty token never throws from ThrowIfCancellationRequested;
 * Record.Exception returns null when the call does not throw.
 */
using Shared.Threading;
using Xunit;

namespace Shared.Tests.Threading
{
    public class EmptyCancellationTokenTests
    {
        [Fact]
        public void EmptyTokenIsNeverCancelled()
        {
            ICancellationToken token = EmptyCancellationToken.GetInstance();

            Assert.Null(Record.Exception(token.ThrowIfCancellationRequested));
        }
    }
}
