/*
 * Rejects a name pattern made only of backslash, '?' and '*' characters, such as "*" or "?*", and
 * accepts any other string, such as "*.txt".
 */
using System;
using System.Windows.Controls;
using System.Globalization;
using System.Text.RegularExpressions;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.validationrules
{
    /// <summary>
    /// This rule is used primarily to verify the member files search pattern
    /// </summary>
    public class NamePatternValidationRule : ValidationRuleBase
    {
        Regex re = new Regex(@"^((\\?)(\\*)([\\?\\*]*))+$");

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null and other non-string values fail, and an empty string also matches the
            // expression and fails.
            if (value is string)
            {
                if (re.IsMatch((String)value))
                {
                    return new ValidationResult(false, ErrorMessage);
                }
                return new ValidationResult(true, null);
            }
            return new ValidationResult(false, ErrorMessage);
        }
    }
}
