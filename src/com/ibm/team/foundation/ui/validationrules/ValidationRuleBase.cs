/*
 * Gives every validation rule an ErrorMessage that it returns with failing results; the message
 * stays null until a subclass or caller sets it.
 */
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.validationrules
{
    public abstract class ValidationRuleBase : System.Windows.Controls.ValidationRule
    {
        private string _errorMessage;

        public string ErrorMessage
        {
            get 
            { 
                return _errorMessage; 
            }
            set 
            { 
                _errorMessage = value; 
            }
        }

    }
}
