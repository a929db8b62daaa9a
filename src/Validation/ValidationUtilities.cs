/*
 * Runs DataAnnotations validation on an object, covering all property attributes. Each failure
 * becomes a Message keyed by its comma-joined member names, for example "Start, End".
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Shared.Validation
{
    public static class ValidationUtilities
    {
        public static List<Message> GetValidationMessages<T>(T obj)
        {
            var context = new ValidationContext(obj);
            var results = new HashSet<ValidationResult>();

            // validateAllProperties set to true checks every attribute, not only Required;
            // failures are read from results, not from the return value.
            Validator.TryValidateObject(obj, context, results, true);

            var messages = new List<Message>();

            foreach (var result in results)
            {
                var memberNames = string.Join(", ", result.MemberNames.ToArray());
                var message = new Message(memberNames, result.ErrorMessage);
                messages.Add(message);
            }

            return messages;
        }
    }
}
