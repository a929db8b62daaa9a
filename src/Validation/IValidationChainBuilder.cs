/*
 * Fluent builder for a validation chain: start afresh, add model, ordinary or critical
 * validations, then build the chain.
 */
namespace Shared.Validation
{
    public interface IValidationChainBuilder
    {
        IValidationChain Build();
        IValidationChainBuilder StartNew();
        IValidationChainBuilder WithModelValidation<T>(T model);
        IValidationChainBuilder With(IValidation validation);
        IValidationChainBuilder WithCritical(IValidation validation);
    }
}
