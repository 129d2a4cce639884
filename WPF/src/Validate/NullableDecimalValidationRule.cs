/*
 * Accepts a missing or empty value, and otherwise any text that double.TryParse reads with the
 * current culture. Whitespace-only text is not empty, so it fails.
 */
using System;
using System.Windows.Controls;

namespace WPF.Validate
{
    public class NullableDecimalValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            // Values are checked through ToString, so a bound number is judged by its text.
            string valueToCheck = value.ToString();

            if (String.IsNullOrEmpty(valueToCheck))
            {
                return ValidationResult.ValidResult;
            }

            double result;

            if (double.TryParse(valueToCheck, out result))
            {
                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, "Not a valid Decimal");
        }
    }
}
