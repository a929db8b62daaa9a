/*
 * Exercises model validation through data annotations, custom attributes, IValidatableObject and a
 * validation chain. Payment carries one rule of each kind with defaults that pass, so each test
 * breaks just the rule it targets, and Check stands in for any IValidation with fixed output.
 * Messages are turned into sorted, pipe-joined text, so assertions do not depend on the order
 * validators report in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Shared.Exceptions;
using Shared.Models;
using Shared.Validation;
using Xunit;

namespace Shared.Tests.Validation
{
    public class ValidationTests
    {
        private class Payment : IValidatableObject
        {
            [Required(ErrorMessage = "REQ")]
            public string Currency { get; set; } = "GBP";

            public string Method { get; set; }

            /// <summary>
            /// Card is required only when Method contains "card"; the theory below checks both
            /// sides.
            /// </summary>
            [RequiredIfStringContains(nameof(Method), "card", ErrorMessage = "REQ")]
            public string Card { get; set; }

            [RequireNonDefault(ErrorMessage = "SET")]
            public int Amount { get; set; } = 5;

            public IEnumerable<ValidationResult> Validate(ValidationContext context)
            {
                // One result naming two members prints as the members joined by a comma before the
                // text.
                if (Amount > 100) yield return new ValidationResult("BIG", new[] { "Currency", "Amount" });
            }
        }

        private class Check : IValidation
        {
            public Message[] Output = new Message[0];

            public IEnumerable<Message> ValidateAndReturnMessages() => Output;
        }

        /// <summary>
        /// A Check that always reports one message with no property.
        /// </summary>
        private static Check Says(string text) => new Check { Output = new[] { new Message(null, text) } };

        /// <summary>
        /// Sorting makes the comparison independent of message order.
        /// </summary>
        private static string Texts(IEnumerable<Message> messages) => string.Join("|", messages.Select(m => m.ToString()).OrderBy(s => s));

        private static string Texts(Payment payment) => Texts(ValidationUtilities.GetValidationMessages(payment));

        [Fact]
        public void ModelValidatorThrowsAllMessages()
        {
            // Both the attribute's message and the extra message from the callback end up in one
            // NotValidException, whose report takes the type name and the given name P-9.
            var e = Assert.Throws<NotValidException>(() => ModelValidator.PerformValidation(new Payment { Currency = null }, "P-9", p => new[] { new Message(null, "LATE") }));

            Assert.Equal(("Payment", "P-9", "Currency : REQ|LATE"), (e.Report.Type, e.Report.Name, Texts(e.Report.Messages)));
        }

        [Fact]
        public void ModelValidatorUsesTheId()
        {
            // Without an explicit name the IdContainer's id, 42, becomes the report name.
            var e = Assert.Throws<NotValidException>(() => ModelValidator.PerformValidation(new IdContainer(42), c => new[] { new Message("ID", "TAKEN") }));

            Assert.Equal(("IdContainer", "42"), (e.Report.Type, e.Report.Name));
            // A valid payment with a null extra callback passes without throwing.
            ModelValidator.PerformValidation(new Payment(), "P-1", null);
        }

        [Fact]
        public void ObjectMessagesJoinTheirMembers()
        {
            Assert.Equal("Currency, Amount : BIG", Texts(new Payment { Amount = 101 }));
        }

        [Fact]
        public void RequireNonDefaultRejectsDefaultAndNull()
        {
            // Zero is the default for int, so the attribute fails.
            Assert.Equal("Amount : SET", Texts(new Payment { Amount = 0 }));
            // null fails, while a non-default object such as a string passes.
            Assert.False(new RequireNonDefaultAttribute().IsValid(null));
            Assert.True(new RequireNonDefaultAttribute().IsValid("text"));
        }

        [Theory]
        [InlineData("credit card", null, "Card : REQ")]
        [InlineData("credit card", "4111", "")]
        [InlineData("cash", null, "")]
        public void CardRequiredIfMethodHasCard(string method, string card, string expected)
        {
            Assert.Equal(expected, Texts(new Payment { Method = method, Card = card }));
        }

        [Fact]
        public void FailingCriticalLinkStopsChain()
        {
            // odd is collected, then bad fails the critical link, so the chain stops and late
            // never runs.
            var chain = new ValidationChainBuilder().StartNew().With(Says("odd")).WithCritical(Says("bad")).With(Says("late")).Build();

            Assert.Equal("bad|odd", Texts(Assert.Throws<NotValidException>(chain.ValidateAndThrow).Report.Messages));
        }

        [Fact]
        public void ChainRunsPastPassingCritical()
        {
            // A critical link with no messages lets the chain go on, so both the model's message
            // and late are collected.
            var chain = new ValidationChainBuilder().StartNew().WithCritical(new Check()).WithModelValidation(new Payment { Amount = 0 }).With(Says("late")).Build();

            Assert.Equal("Amount : SET|late", Texts(Assert.Throws<NotValidException>(chain.ValidateAndThrow).Report.Messages));
            // A chain whose only link passes does not throw.
            new ValidationChainBuilder().StartNew().With(new Check()).Build().ValidateAndThrow();
            // With rejects a null link as soon as it is added, before any validation runs.
            Assert.Throws<ArgumentNullException>(() => new ValidationChainBuilder().StartNew().With(null));
        }
    }
}
