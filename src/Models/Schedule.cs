/*
 * Describes when a report runs, by frequency and time or by following another schedule through
 * Trigger, and round-trips through JSON. Json.NET calls the ShouldSerialize methods to drop Day
 * and Time for frequencies that don't use them. Validate turns data-annotation results into
 * Messages.
 */
using Newtonsoft.Json;
using Shared.Extensions;
using Shared.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Shared.Models
{
	public class Schedule : ISchedule
	{
		public string Day { get; set; }

		[MaxLength(50, ErrorMessage = "MAX_LENGTH:{1}")]
		[Required(ErrorMessage = "REQUIRED_PROPERTY")]
		public string Frequency { get; set; }

		public TimeSpan? SleepFrom { get; set; }

		public bool SleepOnWeekends { get; set; }

		public TimeSpan? SleepTo { get; set; }

		[Required(ErrorMessage = "REQUIRED_PROPERTY")]
		public TimeSpan? Time { get; set; }

		public string Timezone { get; set; }

		public int? Trigger { get; set; }

		public bool ShouldSerializeDay()
		{
			// JSON.NET custom serialization control
			return Frequency.EqualsOneOf("Weekly", "Monthly");
		}

		public bool ShouldSerializeTime()
		{
			// JSON.NET custom serialization control
			return Frequency.EqualsOneOf("Daily", "Weekly", "Monthly");
		}

		/// <summary>
		/// Follows Trigger links through others; if this schedule is ID 1 with Trigger 2, and
		/// schedule 2 has Trigger 1, the second step reaches 1 and returns true. It also returns true
		/// when the walk comes back to an ID it has passed, and false when a trigger is null or names
		/// an ID not in others.
		/// </summary>
		public bool DoesTriggerInfiniteLoop(int thisId, List<(int Id, Schedule Schedule)> others)
		{
			var schedule = this;
			var passed = new HashSet<int> { thisId };
			while (schedule != null && schedule.Trigger != null)
			{
				if (!passed.Add(schedule.Trigger.Value))
				{
					return true;
				}
				var otherScheduleIndex = others.FindIndex(other => other.Id == schedule.Trigger);
				if (otherScheduleIndex == -1)
				{
					break;
				}
				schedule = others[otherScheduleIndex].Schedule;
			}
			return false;
		}

		public List<Message> Validate()
		{
			var validationContext = new ValidationContext(this);
			var validationResults = new List<ValidationResult>();

			var isValid = Validator.TryValidateObject(this, validationContext, validationResults, true);
			var validationMessages = new List<Message>();
			if (!isValid)
			{
				foreach (var validationResult in validationResults)
				{
					// Each result becomes one Message keyed by its first member name, or null when
					// it has none.
					validationMessages.Add(new Message(validationResult.MemberNames.FirstOrDefault(), validationResult.ErrorMessage));
				}
			}
			return validationMessages;
		}

		public static Schedule FromJson(string json) => string.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject<Schedule>(json);

		/// <summary>
		/// A schedule with neither frequency nor trigger is stored as null, matching FromJson's
		/// null for blank input.
		/// </summary>
		public string ToJson() => string.IsNullOrWhiteSpace(Frequency) && Trigger == null ? null : JsonConvert.SerializeObject(this);
	}
}
