using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// A BasicMessageDialog with a second text under the message, in a read-only box that can be
    /// selected and copied.
    /// </summary>
    public class DetailedMessageDialog : BasicMessageDialog
    {
        public DetailedMessageDialog(DependencyObject parent, string title, string message, string details, Icon icon,
                                     MessageBoxResult[] buttons, MessageBoxResult defaultResult, params string[] buttonLabels)
            : base(parent, title, message, icon, buttons, defaultResult, buttonLabels)
        {
            if (!string.IsNullOrEmpty(details))
            {
                DetailsPanel.Children.Add(new TextBox
                {
                    Text = details,
                    IsReadOnly = true,
                    TextWrapping = TextWrapping.Wrap,
                    MaxHeight = 200,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Margin = new Thickness(0, 8, 0, 0)
                });
            }
        }
    }
}
