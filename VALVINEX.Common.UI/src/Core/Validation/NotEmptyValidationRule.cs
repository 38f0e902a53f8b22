/*
 * Binding rule that fails when a value's text is null, empty or only whitespace: "  " fails and
 * "0" passes.
 */
using System.Globalization;
using System.Windows.Controls;

namespace VALVINEX.Common.UI.Core.Validation
{
    public class NotEmptyValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return string.IsNullOrWhiteSpace(value?.ToString())
                ? new ValidationResult(false, "The value must not be empty.")
                : ValidationResult.ValidResult;
        }
    }
}
