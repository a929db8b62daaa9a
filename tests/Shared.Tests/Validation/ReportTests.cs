/*
 * Checks the text form of Message, Report and NotValidException.
 */
using System;
using System.Collections.Generic;
using Shared.Exceptions;
using Shared.Validation;
using Xunit;

namespace Shared.Tests.Validation
{
    public class ReportTests
    {
        [Fact]
        public void MessagesPrintWithTheirPropertyOrAlone()
        {
            Assert.Equal("Name : REQUIRED", new Message("Name", "REQUIRED").ToString());
            Assert.Equal("Broken", new Message(null, "Broken").ToString());
        }

        [Fact]
        public void NotValidExceptionCarriesTheReportAndItsText()
        {
            // Messages are given out of order to show the report sorts them: those without a
            // property first, then by property name.
            var messages = new List<Message> { new Message("Zeta", "z"), new Message(null, "general"), new Message("Alpha", "a") };

            var exception = new NotValidException("Customer", "42", messages);

            var nl = Environment.NewLine;
            // The header is the type in parentheses followed by the name, then one message per
            // line, each ending with a newline.
            Assert.Equal($"(Customer) 42{nl}general{nl}Alpha : a{nl}Zeta : z{nl}", exception.Message);
            // Same reference, so the report keeps the list it was given.
            Assert.Same(messages, exception.Report.Messages);
        }

        [Fact]
        public void ReportPrintsItsCollectionsReports()
        {
            var report = new Report("Order", "7");
            // A nested collection prints its name, then each inner report in full, and an extra
            // newline after each inner report.
            report.Collections.Add(new Collection { Name = "Lines", Reports = { new Report("Line", "1", new List<Message> { new Message("Qty", "negative") }) } });

            var nl = Environment.NewLine;
            Assert.Equal($"(Order) 7{nl}Lines{nl}(Line) 1{nl}Qty : negative{nl}{nl}", report.ToString());
        }
    }
}
