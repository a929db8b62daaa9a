/*
 * Makes a member required only when another string property of the same object contains a given
 * text; otherwise the member passes.
 */
using System.ComponentModel.DataAnnotations;

namespace Shared.Validation
{
    public sealed class RequiredIfStringContainsAttribute : RequiredAttribute
    {
        public RequiredIfStringContainsAttribute(string stringPropertyName, string value)
        {
            StringPropertyName = stringPropertyName;
            TestValue = value;
        }

        public string StringPropertyName { get; private set; }
        public string TestValue { get; private set; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Reads the named property by reflection. If it is null or lacks TestValue, validation
            // succeeds. For example, with TestValue "Other" and that property holding "Other: see
            // notes", the Required check applies, so a null or empty member fails.
            if (((string)validationContext.ObjectType.GetProperty(StringPropertyName).GetValue(validationContext.ObjectInstance))?.Contains(TestValue) == true)
            {
                return base.IsValid(value, validationContext);
            }

            return ValidationResult.Success;
        }
    }
}
