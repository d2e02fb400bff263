using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// An InputDialog with a third button that skips the input: it closes the dialog with
    /// IsSkipped true and no Result.
    /// </summary>
    public class InputDialogWithSkipButton : InputDialog
    {
        public InputDialogWithSkipButton(DependencyObject parent, string title, string message, string initialValue, string skipLabel)
            : base(parent, title, message, initialValue)
        {
            Button skipButton = new Button { Content = skipLabel, MinWidth = 75, Margin = new Thickness(5, 0, 0, 0) };
            skipButton.Click += delegate
            {
                IsSkipped = true;
                CancelAction();
            };
            AddButton(skipButton);
        }

        public bool IsSkipped { get; private set; }
    }
}
