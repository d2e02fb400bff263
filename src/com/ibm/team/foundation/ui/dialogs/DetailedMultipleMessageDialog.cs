using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// A BasicMessageDialog listing several details under the message, one a line.
    /// </summary>
    public class DetailedMultipleMessageDialog : BasicMessageDialog
    {
        public DetailedMultipleMessageDialog(DependencyObject parent, string title, string message, string[] details, Icon icon,
                                             MessageBoxResult[] buttons, MessageBoxResult defaultResult, params string[] buttonLabels)
            : base(parent, title, message, icon, buttons, defaultResult, buttonLabels)
        {
            if (details != null && details.Length > 0)
            {
                ListBox list = new ListBox { MaxHeight = 200, Margin = new Thickness(0, 8, 0, 0) };
                foreach (string detail in details)
                {
                    list.Items.Add(detail);
                }
                DetailsPanel.Children.Add(list);
            }
        }
    }
}
