/*
 * Formats an ignore rule as one display string for WPF binding. Convert returns null unless the
 * value is a JazzIgnoreRuleDTO and the target type is string. Otherwise it wraps the rule in a
 * Pattern and fills the IGNORE_RULE format with the Pattern's display scope, the rule's own
 * pattern text and the Pattern's location.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// Formats an ignore rule for display.
	/// </summary>
	public class RuleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
			JazzIgnoreRuleDTO ruleDTO = value as JazzIgnoreRuleDTO;
			if( ruleDTO == null
			    || targetType != typeof(string)
			  )
            {
                return null;
            }

            // get pattern so we can get the display strings and location
            Pattern p = new Pattern(ruleDTO);

            return String.Format(SCMUILibraryResources.IGNORE_RULE, 
                p.DisplayScope,
                ruleDTO.Pattern,
                p.Location);
        }
    	
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so only source-to-target bindings can use this
            // converter.
            throw new System.NotSupportedException();
        }
    }	
}
