/*
 * Returns an exception's message, but a message matching "Database '...' is in transition." in any
 * case becomes fixed text without the database name; blank messages pass unchanged.
 */
using System;
using System.Text.RegularExpressions;

namespace Shared.Helpers
{
	public class ExceptionMessageSanitiser
	{
		private static readonly Regex DatabaseInTransitionRegex = new Regex("Database '.*' is in transition.", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		public static string GetSanitisedMessage(Exception exception)
		{
			var message = exception.Message;

			if (string.IsNullOrWhiteSpace(message))
				return message;

			if (DatabaseInTransitionRegex.IsMatch(message))
				return "Database is in transition.";

			return message;
		}
	}
}
