/*
 * One validation that yields its messages when it is run.
 */
using System.Collections.Generic;

namespace Shared.Validation
{
    public interface IValidation
    {
        IEnumerable<Message> ValidateAndReturnMessages();
    }
}
