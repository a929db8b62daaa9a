/*
 * Fluent builder for ValidationChain. StartNew creates a fresh chain, the With methods append to
 * it, and Build returns it. StartNew must come first, because the other methods use CurrentChain.
 */
using System.Collections.Generic;

namespace Shared.Validation
{
    public class ValidationChainBuilder : IValidationChainBuilder
    {
        ValidationChain CurrentChain { get; set; }

        /// <summary>
        /// Returns the instance being built, so With calls made after Build still add to it.
        /// </summary>
        public IValidationChain Build() 
            => CurrentChain;

        /// <summary>
        /// Replaces any earlier chain; a chain already built keeps its links but is no longer
        /// extended.
        /// </summary>
        public IValidationChainBuilder StartNew()
        {
            CurrentChain = new ValidationChain();
            return this;
        }

        public IValidationChainBuilder WithModelValidation<T>(T model)
        {
            CurrentChain.Add(new ModelValidation<T>(model));
            return this;
        }

        public IValidationChainBuilder With(IValidation validation)
        {
            CurrentChain.Add(validation);
            return this;
        }

        public IValidationChainBuilder WithCritical(IValidation validation)
        {
            CurrentChain.Add(validation, isCritical: true);
            return this;
        }

        /// <summary>
        /// Wraps a model so its data annotation checks run as a chain link when the chain
        /// validates, not when the link is added.
        /// </summary>
        class ModelValidation<T> : IValidation
        {
            public ModelValidation(T model)
            {
                Model = model;
            }

            T Model { get; }

            public IEnumerable<Message> ValidateAndReturnMessages()
                => ValidationUtilities.GetValidationMessages(Model);
        }
    }
}
