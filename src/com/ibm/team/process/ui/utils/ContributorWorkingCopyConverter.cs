/*
 * One-way WPF value converter that turns a ContributorWorkingCopy into display text. The text is
 * the HTML-decoded contributor name, then " - ", then the comma-separated, HTML-decoded names of
 * the contributor's process areas. Any other value is passed through unchanged.
 */
using System;
using System.Globalization;
using System.Web;
using System.Windows.Data;
using com.ibm.team.process.common;

namespace com.ibm.team.process.ui.utils
{
    public class ContributorWorkingCopyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ContributorWorkingCopy)
            {
                ContributorWorkingCopy copy = (ContributorWorkingCopy)value;
                String convertedValue = HttpUtility.HtmlDecode(copy.Name);
                if (copy.ProcessAreas != null)
                {
                    foreach (ProcessAreaWorkingCopy procAreaWC in copy.ProcessAreas)
                    {
                        // The position decides the separators. For name "Ann" with areas "A" and
                        // "B", the result is "Ann - A, B". With an empty area list the result is
                        // just "Ann".
                        int index = copy.ProcessAreas.IndexOf(procAreaWC);
                        if (index == 0)
                        {
                            convertedValue += " - ";
                        }
                        convertedValue += HttpUtility.HtmlDecode(procAreaWC.Name);
                        
                        if (index != copy.ProcessAreas.Count - 1)
                        {
                            convertedValue += ", ";
                        }
                    }
                }
                return convertedValue;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only display conversion is supported, so two-way bindings are not possible.
            throw new NotSupportedException();
        }
    }
}
