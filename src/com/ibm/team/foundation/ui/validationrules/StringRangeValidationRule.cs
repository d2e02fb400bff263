using System.Windows.Controls;
using System.Globalization;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.validationrules
{
    /// <summary>
    /// Validation rule for a string range.
    /// The assumption is that there is a maximum length, but the minimum
    /// length may have to be zero in some cases (where we don't have a 
    /// require though).
    /// </summary>
    public class StringRangeValidationRule : ValidationRuleBase
    {
        /// <summary>
        /// The default of -1 means no minimum, because every length is at least zero.
        /// </summary>
        private int _minimumLength = -1;

        public int MinimumLength
        {
            get { return _minimumLength; }
            set { _minimumLength = value; }
        }

        /// <summary>
        /// The default of -1 means no maximum. Only values above zero act as a limit.
        /// </summary>
        private int _maximumLength = -1;

        public int MaximumLength
        {
            get { return _maximumLength; }
            set { _maximumLength = value; }
        }

        /// <summary>
        /// Verify the value is with in the limits.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        override
        public ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // asume that the result is valid
            ValidationResult validationResuit = new ValidationResult(true,
                     null);
            // the value that we will get, the incoming value. It could be null, so if null parse, make it an empty string.
            string theString = ((value) ?? "").ToString();

            // verify that the value is with in the limits for this type of Validation.
            if (theString.Length < MinimumLength ||
                    (MaximumLength > 0 && theString.Length > MaximumLength))
            {
                // change the validation to be false on invalid
                validationResuit = new ValidationResult(false,
                      ErrorMessage);
            }
            // return the result of validation. False = NOT valid, True = valid.
            return validationResuit;
        }
    }
}
