/*
 * Supplies the current time as DateTimeOffset, in UTC and in local form.
 */
using System;

namespace Shared.Time
{
    public interface IClock
    {
        DateTimeOffset UtcNow { get; }
        DateTimeOffset LocalNow { get; }
    }
}
