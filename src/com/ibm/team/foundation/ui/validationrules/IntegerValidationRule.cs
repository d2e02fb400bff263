/*
 * Accepts a string that parses as an int and, when CheckForPositiveNumber is set, is also greater
 * than zero; any other value fails with ErrorMessage.
 */
using System.Windows.Controls;
using System.Windows;
using System.Globalization;

namespace com.ibm.team.foundation.ui.validationrules
{
    /// <summary>
    /// Validation Rule for an integer.
    /// </summary>
    public class IntegerValidationRule : ValidationRuleBase
    {
        public bool CheckForPositiveNumber { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int intValue;
            // Text outside the int range, such as "3000000000", fails TryParse and is rejected
            // like non-numeric text.
            if (value is string && int.TryParse((string)value, out intValue))
            {
                if (CheckForPositiveNumber) // if we care about size            
                {
                    // Zero does not count as positive, so "0" fails.
                    if (intValue > 0)
                    {
                        return new ValidationResult(true, null);
                    }
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }

            return new ValidationResult(false, ErrorMessage);
        }
    }
}
