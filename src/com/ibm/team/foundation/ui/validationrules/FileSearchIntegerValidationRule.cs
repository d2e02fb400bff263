using System.Windows.Controls;
using System.Windows;
using System.Globalization;

namespace com.ibm.team.foundation.ui.validationrules
{
    /// <summary>
    ///  Validation Rules applied to the number boxes on the Controls for Max Search and Max nested directory levels
    /// </summary>
    public class FileSearchIntegerValidationRule : ValidationRuleBase
    {
       readonly int maxVaue = 2048; 
        public bool CheckForPositiveNumber
        {
            get;
            set;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int intValue;
            if (value is string && int.TryParse((string)value, out intValue))
            {
                // A value passes only when CheckForPositiveNumber is true and it lies between 1
                // and 2048 inclusive. When the flag is false, every value fails.
                if (CheckForPositiveNumber && intValue > 0 && intValue <= maxVaue)
                {
                    return new ValidationResult(true, null);
                }
            }
            // Non-strings, unparsable text and out-of-range values all fail with the same message.
            return new ValidationResult(false, ErrorMessage);
        }
    }
}
