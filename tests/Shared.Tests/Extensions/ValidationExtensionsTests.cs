/*
 * Checks the FluentValidation helpers. Each broken custom rule yields a "Property : CODE" message,
 * and ThrowAny turns a non-empty message list into a NotValidException whose report holds a type,
 * a name and the messages.
 */
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using Shared.Exceptions;
using Shared.Extensions.Validation;
using Shared.Validation;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class ValidationExtensionsTests
    {
        private class Item
        {
            public string Name { get; set; }
            public string Code { get; set; }
        }

        [Fact]
        public void ValidateAndReturnMessagesGivesACodedMessagePerBrokenRule()
        {
            var validator = new InlineValidator<Item>();
            validator.RuleFor(i => i.Name).IsRequired();
            validator.RuleFor(i => i.Code).HasMaxLength(2).MatchesWith("^[a-z]*$");

            // The item has no Name and a three-letter uppercase Code, so it breaks all three
            // rules. Code fails both its length limit of 2 and the lowercase pattern, and the
            // messages follow rule order.
            Assert.Equal(new[] { "Name : REQUIRED_PROPERTY", "Code : MAX_LENGTH:2", "Code : INVALID_VALUE" },
                validator.ValidateAndReturnMessages(new Item { Code = "ABC" }).Select(m => m.ToString()));
        }

        [Fact]
        public void ThrowAnyThrowsOnlyWhenThereAreMessages()
        {
            new List<Message>().ThrowAny("Order", 7);

            var exception = Assert.Throws<NotValidException>(() => new[] { new Message("Qty", "bad") }.ThrowAny("Order", 7));

            // The numeric id 7 is expected back as the string "7" in the report's Name.
            Assert.Equal(("Order", "7", "Qty : bad"), (exception.Report.Type, exception.Report.Name, exception.Report.Messages.Single().ToString()));
        }
    }
}
