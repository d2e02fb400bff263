using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// A Yes/No/Cancel BasicMessageDialog whose details (one a line) are hidden at first and
    /// shown or hidden again by a toggle button labelled showLabel / hideLabel.
    /// </summary>
    public class YesNoCancleWithToggleDetailsDialog : BasicMessageDialog
    {
        public YesNoCancleWithToggleDetailsDialog(DependencyObject parent, string title, string message, IList<string> details, Icon icon,
                                                  MessageBoxResult defaultResult, string[] buttonLabels, string showLabel, string hideLabel)
            : base(parent, title, message, icon, Yes_No_Cancel, defaultResult, buttonLabels)
        {
            ListBox list = new ListBox { MaxHeight = 200, Margin = new Thickness(0, 8, 0, 0), Visibility = Visibility.Collapsed };
            if (details != null)
            {
                foreach (string detail in details)
                {
                    list.Items.Add(detail);
                }
            }
            Button toggle = new Button { Content = showLabel, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 8, 0, 0) };
            toggle.Click += (sender, e) =>
            {
                bool show = list.Visibility != Visibility.Visible;
                list.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
                toggle.Content = show ? hideLabel : showLabel;
            };
            DetailsPanel.Children.Add(toggle);
            DetailsPanel.Children.Add(list);
        }
    }
}
