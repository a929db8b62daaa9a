/*
 * Holds an immutable start and end date, rejecting a start later than the end, and compares by
 * value through ValueObject using both dates.
 */
using CSharpFunctionalExtensions;
using System;
using System.Collections.Generic;

namespace Shared.Time
{
    public class DateRange : ValueObject
    {
        public DateRange(DateTime startDate, DateTime endDate)
        {
            // Equal dates are allowed, giving a zero-length range; only a start strictly after the
            // end throws.
            if (startDate > endDate)
            {
                throw new ArgumentException("Start date cannot be after end date");
            }
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime EndDate { get; }
        public DateTime StartDate { get; }

        protected override IEnumerable<IComparable> GetEqualityComponents()
        {
            yield return StartDate;
            yield return EndDate;
        }

        public override string ToString() => $"{StartDate} - {EndDate}";
    }
}
