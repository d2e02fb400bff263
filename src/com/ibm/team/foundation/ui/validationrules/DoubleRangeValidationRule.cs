/*
 * Checks that text typed into a bound control parses as a double within the inclusive range Min to
 * Max, and reports failure with a message built from those two bounds.
 */
using System;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.resources;
using System.Globalization;

namespace com.ibm.team.foundation.ui.validationrules
{
    /// <summary>
    /// Validation Rule for a double range.
    /// </summary>
    public class DoubleRangeValidationRule : ValidationRuleBase
    {
        public double Min { get; set; }
        public double Max { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Format the message
            SetErrorMessage();

            // Values that are not strings, including null, pass without any check.
            if(value is string)
            {
                double intValue = 0;
                try 
                {
                    // An empty string leaves the value at 0, so it passes only when 0 lies in the
                    // range; with Min 1, for example, empty text is rejected.
                    if (((string)value).Length > 0)
                    {                        
                        intValue = Double.Parse((string)value);
                    }
                }
                catch (Exception)
                {
                    return new ValidationResult(false, ErrorMessage);
                }
                // Both bounds are inclusive: with Min 1 and Max 10, "10" passes and "10.5" fails.
                if (intValue < Min || intValue > Max)
                {
                    return new ValidationResult(false, ErrorMessage);
                }              
            }
            return new ValidationResult(true, null);
            
        }

        private void SetErrorMessage()
        {
            ErrorMessage = String.Format(UiUtilsResources.InvalidRangeErrorMsg, Min, Max);
        }
    }
}
