/*
 * FluentValidation rule shortcuts that attach fixed message codes, plus a runner that turns
 * failures into Message objects for later use, such as by ThrowAny.
 */
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using Shared.Validation;

namespace Shared.Extensions.Validation
{
    public static class FluentValidationExtensions
    {
        public static IRuleBuilderOptions<T, string> HasMaxLength<T>(this IRuleBuilder<T, string> ruleBuilder, int length)
        {
            // FluentValidation fills in {MaxLength}, so a limit of 50 yields "MAX_LENGTH:50".
            return ruleBuilder.MaximumLength(length).WithMessage("MAX_LENGTH:{MaxLength}");
        }

        public static IRuleBuilderOptions<T, TProperty> IsRequired<T, TProperty>(this IRuleBuilder<T, TProperty> rule)
        {
            return rule.NotEmpty().WithMessage("REQUIRED_PROPERTY");
        }

        public static IRuleBuilderOptions<T, string> MatchesWith<T>(this IRuleBuilderOptions<T, string> rule, string regex)
        {
            return rule.Matches(regex).WithMessage("INVALID_VALUE");
        }

        public static List<Message> ValidateAndReturnMessages<T>(this IValidator<T> validator, T thingToValidate)
        {
            // Runs synchronously; a valid object gives an empty list, and each failure maps to its
            // property name and message code.
            return validator.Validate(thingToValidate).Errors.Select(error => new Message
            {
                Property = error.PropertyName,
                Value = error.ErrorMessage
            }).ToList();
        }
    }
}
