using System;
using System.Windows.Controls;
using System.Windows;
using System.Text.RegularExpressions;
using com.ibm.team.foundation.ui.resources;
using System.Globalization;


namespace com.ibm.team.foundation.ui.validationrules
{
    /// <summary>
    /// For patterns Regular Expression is used, would not work with the internal marshaled code.
    /// </summary>
    public class PatternValidationRule : ValidationRuleBase
    {
        private string _pattern;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // validation result of true is valid, or there's no pattern.
            ValidationResult valiationResuld = new ValidationResult(true, null);
            // if there is a pattern and the pattern isn't null or Empty
            if (!String.IsNullOrEmpty(_pattern))
            {
                // Use Regular Expression.
                Regex regExpPattern = new Regex(_pattern);

                // if the pattern doesn't match the test to validate.
                if (!regExpPattern.IsMatch((value ?? string.Empty).ToString()))
                {
                    // change validation result to invalid (false).
                    valiationResuld = new ValidationResult(false, ErrorMessage);
                }

            }

            // return the validationResult.
            return valiationResuld;
        }
        // the pattern to Validate on.
        public string Pattern
        {
            get { return _pattern; }
            set { _pattern = value; }
        }
    }
}
