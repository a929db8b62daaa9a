/*
 * Exposes only the elapsed time of a wrapped Stopwatch through IStopwatch, so holders can read it
 * but not control it.
 */
using System;
using System.Diagnostics;

namespace Shared.StopwatchReaders
{
    public class ReadableStopwatch : IStopwatch
    {
        public ReadableStopwatch(Stopwatch stopwatch)
        {
            Stopwatch = stopwatch;
        }

        private Stopwatch Stopwatch { get; }

        public TimeSpan Elapsed
        {
            get { return Stopwatch.Elapsed; }
        }
    }
}
