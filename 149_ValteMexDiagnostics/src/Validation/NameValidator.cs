/*
 * Validates a name entered through a WPF binding: it resolves the bound value, then rejects blank
 * text, text outside 3 to 70 characters, and text containing anything but ASCII letters, digits
 * and whitespace, each with its own resource message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using ValteMex.Diags.Strings;
using System.Windows.Data;

namespace ValteMex.Diagnostics.Validation
{
    public class NameValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            object boundValue = GetBoundValue(value);

            // Blank or whitespace-only input fails here first, so the later ToString calls never
            // run on null.
            if (string.IsNullOrWhiteSpace(boundValue?.ToString()))
            {
                return new ValidationResult(false, Resources.DIAGNCFGDATA_IO1_27);
            }
            else if (boundValue.ToString().Length < 3 || boundValue.ToString().Length > 70)
            {
                // Both bounds are inclusive: "Ann" passes, while "Al" or a 71-character name
                // fails.
                return new ValidationResult(false, Resources.DIAGNCFGDATA_IO1_28);
            }

            // "Ana Lee 2" matches, but "O'Neil" fails on the apostrophe and accented letters fail
            // too.
            var rgx = new Regex(@"^[a-zA-Z0-9\s]*$");
            if (!rgx.IsMatch(boundValue.ToString()))
            {
                return new ValidationResult(false, Resources.DIAGNCFGDATA_IO1_29);
            }

            return ValidationResult.ValidResult;
        }

        /// <summary>
        /// A rule gets a BindingExpression when its ValidationStep is UpdatedValue or
        /// CommittedValue, so this reads the source property by reflection from the binding path.
        /// </summary>
        private object GetBoundValue(object value)
        {
            if (value is BindingExpression)
            {
                var expression = (BindingExpression)value;
                object dataItem = expression.DataItem;
                string boundPropertyName = expression.ParentBinding.Path.Path;

                return dataItem.GetType().GetProperty(boundPropertyName).GetValue(dataItem, null);
            }

            return value;
        }
    }

}
