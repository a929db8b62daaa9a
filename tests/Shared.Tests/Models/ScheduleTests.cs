/*
 * Checks Schedule. Its JSON keeps only the fields its frequency uses and is null for an empty
 * schedule. Validate gives coded messages per property, and DoesTriggerInfiniteLoop follows chains
 * of schedules that trigger others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Shared.Models;
using Xunit;

namespace Shared.Tests.Models
{
    public class ScheduleTests
    {
        [Fact]
        public void WeeklyScheduleRoundTripsThroughJson()
        {
            var copy = Schedule.FromJson(new Schedule { Frequency = "Weekly", Day = "Mon", Time = TimeSpan.Zero }.ToJson());

            Assert.Equal(("Weekly", "Mon", TimeSpan.Zero), (copy.Frequency, copy.Day, copy.Time));
        }

        [Theory]
        [InlineData("Daily", false, true)]
        [InlineData("Hourly", false, false)]
        public void JsonDropsUnusedDayAndTime(string frequency, bool hasDay, bool hasTime)
        {
            // Day is written only for Weekly and Time for Weekly and Daily; Hourly keeps neither.
            var json = new Schedule { Frequency = frequency, Day = "Mon", Time = TimeSpan.Zero }.ToJson();
            Assert.Equal((hasDay, hasTime), (json.Contains("\"Day\""), json.Contains("\"Time\"")));
        }

        [Fact]
        public void EmptyScheduleIsStoredAsNull()
        {
            // A schedule with no frequency and no trigger is empty even with Day set. A trigger
            // alone is enough to be stored.
            Assert.Null(new Schedule { Day = "Mon" }.ToJson());
            Assert.Null(Schedule.FromJson(" "));
            Assert.Equal(4, Schedule.FromJson(new Schedule { Trigger = 4 }.ToJson()).Trigger);
        }

        [Fact]
        public void ValidateNamesBadProperties()
        {
            var missing = new Schedule().Validate().Select(m => m.ToString()).OrderBy(s => s);

            Assert.Equal("Frequency : REQUIRED_PROPERTY|Time : REQUIRED_PROPERTY", string.Join("|", missing));
            // With Time given, a 51-character frequency breaks only the 50-character limit.
            Assert.Equal("Frequency : MAX_LENGTH:50", Assert.Single(new Schedule { Frequency = new string('x', 51), Time = TimeSpan.Zero }.Validate()).ToString());
        }

        [Fact]
        public void TriggersLoopOnlyWhenTheyComeBack()
        {
            // Schedule 1 triggers 2, which triggers 1 back: a loop. 4 triggers 9, which is not
            // listed, and 5 triggers nothing.
            var others = new List<(int Id, Schedule Schedule)> { (2, new Schedule { Trigger = 1 }), (4, new Schedule { Trigger = 9 }), (5, new Schedule()) };

            Assert.True(new Schedule { Trigger = 2 }.DoesTriggerInfiniteLoop(1, others));
            Assert.False(new Schedule { Trigger = 4 }.DoesTriggerInfiniteLoop(1, others));
            Assert.False(new Schedule { Trigger = 5 }.DoesTriggerInfiniteLoop(1, others));
        }

        /// <summary>
        /// Schedules 2 and 3 trigger each other without ever reaching 1. The timeout fails the test
        /// instead of hanging if that cycle is walked forever, and Task.Run lets xUnit's timeout
        /// apply to the synchronous call.
        /// </summary>
        [Fact(Timeout = 5000)]
        public async Task ATriggerChainThatLoopsWithoutComingBackIsALoopToo()
        {
            var others = new List<(int Id, Schedule Schedule)> { (2, new Schedule { Trigger = 3 }), (3, new Schedule { Trigger = 2 }) };

            Assert.True(await Task.Run(() => new Schedule { Trigger = 2 }.DoesTriggerInfiniteLoop(1, others)));
        }
    }
}
