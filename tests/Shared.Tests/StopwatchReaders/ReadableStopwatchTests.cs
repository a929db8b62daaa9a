/*
 * Checks that ReadableStopwatch exposes through IStopwatch the live elapsed time of the Stopwatch
 * it wraps, since the reader is built before the stopwatch starts.
 */
using System.Diagnostics;
using System.Threading;
using Shared.StopwatchReaders;
using Xunit;

namespace Shared.Tests.StopwatchReaders
{
    public class ReadableStopwatchTests
    {
        [Fact]
        public void ReaderFollowsTheStopwatchItWraps()
        {
            var stopwatch = new Stopwatch();
            IStopwatch reader = new ReadableStopwatch(stopwatch);

            stopwatch.Start();
            // The short sleep makes Elapsed positive, and stopping before reading keeps both reads
            // equal.
            Thread.Sleep(5);
            stopwatch.Stop();

            Assert.Equal(stopwatch.Elapsed, reader.Elapsed);
            Assert.True(reader.Elapsed.Ticks > 0);
        }
    }
}
