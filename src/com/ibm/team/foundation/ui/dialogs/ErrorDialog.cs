using System.Windows;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Shows a status under the title given: its message, the icon of its severity and the text
    /// of its exception.
    /// </summary>
    public class ErrorDialog : ErrorInformationDialog
    {
        public ErrorDialog(DependencyObject parent, string title, Status status)
            : base(parent, title, status)
        {
        }
    }
}
