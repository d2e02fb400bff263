using System.Globalization;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.validationrules;

namespace com.ibm.team.scm.ui.validations
{
    /// <summary>
    /// Accepts the text of a whole number greater than zero.
    /// </summary>
    public class PosIntValidationRule : ValidationRuleBase
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int intValue;
            if (ReadIntegerValue(value as string, out intValue) && IsInRange(intValue))
            {
                return new ValidationResult(true, null);
            }
            return new ValidationResult(false, ErrorMessage);
        }

        protected virtual bool IsInRange(int value)
        {
            return value > 0;
        }

        /// <summary>
        /// Reads the text as a whole number; false (and 0) when it is not one.
        /// </summary>
        public static bool ReadIntegerValue(string text, out int value)
        {
            if (text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out value))
            {
                return true;
            }
            value = 0;
            return false;
        }
    }
}
