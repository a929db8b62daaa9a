/*
 * Exposes elapsed time so timing can be read through an interface.
 */
using System;

namespace Shared.StopwatchReaders
{
    public interface IStopwatch
    {
        TimeSpan Elapsed { get; }
    }
}
