using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs.validation;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// An InputDialog for a folder path, with a third button that picks the folder in the system
    /// folder browser and puts its path in the text box.
    /// </summary>
    public class InputDialogWithBrowseButton : InputDialog
    {
        private readonly PathInput pathInput;

        /// <summary>
        /// A null browseLabel labels the button "...".
        /// </summary>
        public InputDialogWithBrowseButton(DependencyObject parent, string title, string message, string initialValue, string browseLabel)
            : this(parent, title, message, new PathInput(initialValue), browseLabel)
        {
        }

        private InputDialogWithBrowseButton(DependencyObject parent, string title, string message, PathInput input, string browseLabel)
            : base(parent, title, message, input)
        {
            pathInput = input;
            Button browseButton = new Button { Content = browseLabel ?? "...", MinWidth = 75, Margin = new Thickness(5, 0, 0, 0) };
            browseButton.Click += delegate { Browse(); };
            AddButton(browseButton);
        }

        /// <summary>
        /// Starts in the folder typed so far; a cancelled browse leaves the text as it was.
        /// </summary>
        private void Browse()
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.SelectedPath = pathInput.Value ?? string.Empty;
                dialog.ShowNewFolderButton = true;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    pathInput.Value = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged so the text box bound to Value shows a browsed path.
        /// </summary>
        private class PathInput : IValidateableInput, INotifyPropertyChanged
        {
            private string value;

            public PathInput(string value)
            {
                this.value = value;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public string Value
            {
                get { return value; }
                set
                {
                    this.value = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    }
                }
            }
        }
    }
}
