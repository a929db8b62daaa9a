/*
 * Runs validations in the order they were added, gathering their messages, and throws
 * NotValidException when any exist. A critical link stops the chain right after it runs if any
 * messages have been gathered so far, so later validations never run.
 */
using Shared.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Validation
{
    class ValidationChain : IValidationChain
    {
        IList<Link> Chain { get; } = new List<Link>();

        public void Add(IValidation validation, bool isCritical = false)
        {
            if (validation == null)
            {
                throw new ArgumentNullException(nameof(validation));
            }

            Chain.Add(new Link
            {
                Validation = validation,
                IsCritical = isCritical,
            });
        }

        public void ValidateAndThrow()
        {
            var cumulativeMessages = new List<Message>();

            foreach (var link in Chain)
            {
                var output = link.Validation.ValidateAndReturnMessages();

                cumulativeMessages.AddRange(output);

                // The check covers messages from earlier non-critical links too, so a failing
                // normal link followed by a passing critical link still stops the chain there.
                if (link.IsCritical)
                {
                    ThrowIfAnyToReport(cumulativeMessages);
                }
            }

            // Final check, which covers chains with no critical link and failures that come after
            // the last critical link.
            ThrowIfAnyToReport(cumulativeMessages);
        }

        void ThrowIfAnyToReport(List<Message> messages)
        {
            if (messages.Any())
            {
                // The report has no type or name here and carries only the messages.
                throw new NotValidException(new Report(null, null, messages));
            }
        }

        class Link
        {
            public bool IsCritical { get; set; }
            public IValidation Validation { get; set; }
        }
    }
}
