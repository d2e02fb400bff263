using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Shows a status: its message, with the icon of its severity, and the text of its exception
    /// in a read-only box; titled by the severity.
    /// </summary>
    public class ErrorInformationDialog : BasicMessageDialog
    {
        public ErrorInformationDialog(DependencyObject parent, Status status)
            : this(parent, Status.ToString(status.Severity), status)
        {
        }

        protected ErrorInformationDialog(DependencyObject parent, string title, Status status)
            : base(parent, title, status.Message, IconOf(status.Severity), OK, MessageBoxResult.OK)
        {
            if (status.Exception != null)
            {
                DetailsPanel.Children.Add(new TextBox
                {
                    Text = status.Exception.ToString(),
                    IsReadOnly = true,
                    TextWrapping = TextWrapping.NoWrap,
                    MaxHeight = 200,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Margin = new Thickness(0, 8, 0, 0)
                });
            }
        }

        private static Icon IconOf(Severity severity)
        {
            switch (severity)
            {
                case Severity.ERROR:
                    return SystemIcons.Error;
                case Severity.WARNING:
                    return SystemIcons.Warning;
                default:
                    return SystemIcons.Information;
            }
        }
    }
}
