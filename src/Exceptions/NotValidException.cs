/*
 * Exception that carries a validation Report and uses the report's text as its message. The second
 * constructor builds that Report from a type, a name and a list of messages.
 */
using System;
using System.Collections.Generic;
using Shared.Validation;

namespace Shared.Exceptions
{
    public class NotValidException : Exception
    {
        public NotValidException(Report report)
            : base(report.ToString())
        {
            Report = report;
        }

        public NotValidException(string type, string name, List<Message> messages)
            : this(new Report(type, name, messages))
        {
        }

        public Report Report { get; }
    }
}
