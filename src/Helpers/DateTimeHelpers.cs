/*
 * Builds a DateTime whose Kind is Utc, with time parts defaulting to zero.
 */
using System;

namespace Shared.Helpers
{
	public static class DateTimeHelpers
	{
		public static DateTime Utc(int year, int month, int day, int hour = 0, int minute = 0, int second = 0)
		{
			return new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
		}
	}
}
