/*
 * Runs WPF ValidationRules on a value outside any binding and gathers failures into a shared list
 * for later display.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;

namespace VALVINEX.Common.UI.Dialogs.Helpers
{
    public static class ValidationHelper
    {
        /// <summary>
        /// Runs every rule on the value and adds one message per failed rule.
        /// </summary>
        public static bool IsPropertyValid(object value, IEnumerable<ValidationRule> rules, string propertyName, List<PropertyValidationMessage> messages)
        {
            var isValid = true;
            // Every rule runs, even after one fails. With NotEmptyValidationRule and
            // SimpleEmailValidationRule, "" adds only the empty-value message, because the email
            // rule passes empty text, while "x" adds only the email message. With no rules the
            // result is true. The messages list must not be null.
            foreach (var rule in rules)
            {
                var result = rule.Validate(value, CultureInfo.CurrentCulture);
                if (!result.IsValid)
                {
                    isValid = false;
                    messages.Add(new PropertyValidationMessage(propertyName, result.ErrorContent?.ToString()));
                }
            }

            return isValid;
        }
    }
}
