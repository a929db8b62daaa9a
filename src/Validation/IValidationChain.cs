/*
 * Collects validations, each optionally critical, and runs them, throwing on failure.
 */
namespace Shared.Validation
{
    public interface IValidationChain
    {
        void Add(IValidation validation, bool isCritical = false);
        void ValidateAndThrow();
    }
}
