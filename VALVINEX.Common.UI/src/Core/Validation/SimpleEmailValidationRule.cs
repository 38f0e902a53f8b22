/*
 * Binding rule that checks an email address against a loose pattern.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace VALVINEX.Common.UI.Core.Validation
{
    /// <summary>
    /// Accepts name@domain.tld. An empty value passes; NotEmptyValidationRule reports it.
    /// </summary>
    public class SimpleEmailValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var text = value?.ToString();
            return string.IsNullOrEmpty(text) || Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")
                ? ValidationResult.ValidResult
                : new ValidationResult(false, "The value is not a valid email address.");
        }
    }
}
