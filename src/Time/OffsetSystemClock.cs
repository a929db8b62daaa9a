/*
 * An IClock whose UtcNow is system UTC time and whose LocalNow shows that instant at a fixed
 * offset chosen at construction.
 */
using System;

namespace Shared.Time
{
    public class OffsetSystemClock : IClock
    {
        readonly TimeSpan _offset;

        public OffsetSystemClock(TimeSpan offset)
        {
            _offset = offset;
        }

        public DateTimeOffset UtcNow
        {
            get { return DateTimeOffset.UtcNow; }
        }
        
        public DateTimeOffset LocalNow
        {
            // ToOffset keeps the instant and changes only the offset shown, so 12:00 UTC with
            // +02:00 reads 14:00+02:00.
            get { return DateTimeOffset.UtcNow.ToOffset(_offset); }
        }
    }
}
