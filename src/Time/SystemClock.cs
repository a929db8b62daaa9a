/*
 * An IClock over the system clock: UtcNow at offset zero, LocalNow at the machine's current local
 * offset.
 */
using System;

namespace Shared.Time
{
    public class SystemClock : IClock
    {
        public DateTimeOffset UtcNow
        {
            get { return DateTimeOffset.UtcNow; }
        }

        public DateTimeOffset LocalNow
        {
            get
            {
                return DateTimeOffset.Now;
            }
        }
    }
}
