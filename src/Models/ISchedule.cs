/*
 * Mutable schedule settings: day, frequency, time, timezone, trigger, and a sleep window with a
 * weekend option. The schedule can validate itself into messages and serialise itself to JSON.
 */
using System;
using System.Collections.Generic;
using Shared.Validation;

namespace Shared.Models
{
    public interface ISchedule
    {
        string Day { get; set; }
        string Frequency { get; set; }
        TimeSpan? SleepFrom { get; set; }
        bool SleepOnWeekends { get; set; }
        TimeSpan? SleepTo { get; set; }
        TimeSpan? Time { get; set; }
        string Timezone { get; set; }
        int? Trigger { get; set; }

        List<Message> Validate();
        string ToJson();
    }
}
