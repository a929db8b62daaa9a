/*
 * Validates a model with its data annotations plus an optional model-specific check. When any
 * message results, it throws NotValidException carrying a Report that names the type and ID.
 */
using Shared.Exceptions;
using Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Validation
{
    public static class ModelValidator
    {
        public static void PerformValidation<T>(T toValidate, Func<T, IEnumerable<Message>> modelSpecificValidator) where T: IIdentifiable
        {
            // Takes the ID from the model itself.
            PerformValidation(toValidate, toValidate.ID, modelSpecificValidator);
        }

        public static void PerformValidation<T>(T toValidate, object id, Func<T, IEnumerable<Message>> modelSpecificValidator)
        {
            var messages = ValidationUtilities.GetValidationMessages(toValidate);

            // With a null validator, only attribute validation runs.
            if (modelSpecificValidator != null)
            {
                messages.AddRange(modelSpecificValidator(toValidate));
            }

            if (messages.Any())
            {
                // The report's type is the generic type's name, for example "Customer", and its
                // name is the ID's text.
                throw new NotValidException(new Report(typeof(T).Name, id.ToString(), messages));
            }
        }
    }
}
