/*
 * Validates the change-log save location as the user picks or types it, and enables the dialog's
 * action button only for a usable path. The File radio button, a combo selection and typing into
 * the combo all lead to one validation method, which also shows an error or warning in the top
 * panel. Choosing Clipboard skips validation, clears any error and enables the button. Confirming
 * commits the location, trims the remembered list, saves the options and closes the dialog with a
 * true result.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// Interaction logic for SaveChangeLogView.xaml
    /// </summary>
    public partial class SaveChangeLogOptionsView : RTCDialog
    {
        /// <summary>
        /// Cap on remembered locations: with 12 saved entries, PerformAction keeps only indices 0
        /// to 9.
        /// </summary>
        private const int maxSavedAreaLocations = 10;

        public SaveChangeLogOptionsView()
        {
            InitializeComponent();

            ButtonPanel.SetActionHandler(this);

            this.ChangeLogOptions._RadioButton_File.Checked += new RoutedEventHandler(_File_Checked);
            this.ChangeLogOptions._RadioButton_Clipboard.Checked += new RoutedEventHandler(_RadioButton_Clipboard_Checked);
            // Selection changes reuse the File handler, so picking a remembered location is
            // checked the same way as checking the File option.
            this.ChangeLogOptions._Area_Location_Combo.SelectionChanged += new SelectionChangedEventHandler(_File_Checked);
            this.ChangeLogOptions._Area_Location_Combo.Loaded += new RoutedEventHandler(_Area_Location_Combo_Loaded);
            // When saving to a file was the stored choice, the stored location is preselected in
            // the combo.
            if (this.ChangeLogOptions.Parms.SaveToFile)
            {
                this.ChangeLogOptions._Area_Location_Combo.SelectedItem = this.ChangeLogOptions.Parms.AreaLocation;
            }
        }

        // On combo box loaded event, add check for textbox update to the combo box.
        // Check combo box's editable textbox behavior at http://msdn.microsoft.com/en-us/library/system.windows.controls.combobox.aspx
        void _Area_Location_Combo_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ComboBox cb = sender as System.Windows.Controls.ComboBox;
            if (cb != null)
            {
                // TextChanged bubbles up from the combo's editable text box, so one handler on the
                // combo sees every keystroke; it is attached once the combo has loaded.
                cb.AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new System.Windows.Controls.TextChangedEventHandler(TargetTextBox_TextChanged));
            }
        }

        // Handle event TextChanged for combo box.
        void TargetTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string s = (sender as ComboBox).Text;
            checkValidityOfSaveLocation(s);

            // Only a path that passed validation is passed on as the new location.
            if (ButtonPanel.EnableActionButton)
                ChangeLogOptions.UpdateNewLocation(s);
        }

        void _RadioButton_Clipboard_Checked(object sender, RoutedEventArgs e)
        {
            TopStackPanel.ClearError();
            ButtonPanel.EnableActionButton = true;
        }

        void _File_Checked(object sender, RoutedEventArgs e)
        {
            // A selected remembered entry takes precedence; otherwise the typed text is validated.
            string s = (ChangeLogOptions._Area_Location_Combo.SelectedItem as string) ?? ChangeLogOptions._Area_Location_Combo.Text;
            checkValidityOfSaveLocation(s);
        }

        /// <summary>
        /// Checks stop at the first failure, and each failure disables the action button: empty
        /// path, relative path, then existing folder.
        /// </summary>
        private void checkValidityOfSaveLocation(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                ButtonPanel.EnableActionButton = false;
                TopStackPanel.OnError("Please enter a filename");
                return;
            }

            // IsPathRooted returns a nullable result; when it has no value, the path is not
            // rejected at this step.
            if (ResilientPath.IsPathRooted(path).HasValue)
            {
                if (!ResilientPath.IsPathRooted(path).Value)
                {
                    ButtonPanel.EnableActionButton = false;
                    TopStackPanel.OnError("Please enter an absolute pathname. It should start with a '/'.");
                    return;
                }
            }

            if (ResilientPath.IsDirectory(path))
            {
                ButtonPanel.EnableActionButton = false;
                string err = string.Format("{0} is a folder. Please enter the path to a file.", path);
                TopStackPanel.OnError(err);
                return;
            }

            // An existing file with the File option checked gives only a warning and leaves the
            // button enabled, so overwriting stays possible.
            if (ResilientPath.IsFile(path))
            {
                if (ChangeLogOptions._RadioButton_File.IsChecked.HasValue)
                {
                    if (ChangeLogOptions._RadioButton_File.IsChecked.Value)
                    {
                        string err = string.Format("The file {0} already exists", path);
                        TopStackPanel.OnWarning(err);
                        ButtonPanel.EnableActionButton = true;
                        return;
                    }
                }                
            }

            // Reached only when no check failed, so any earlier error or warning is cleared.
            ButtonPanel.EnableActionButton = true;
            TopStackPanel.ClearError();                
        }

        public override void PerformAction()
        {
            // The pending location is committed first, then the list is trimmed and the options
            // are saved before the dialog closes with success.
            ChangeLogOptions.UpdateWithNewLocation();
            if (ChangeLogOptions.Parms.SavedAreaLocations.Count > maxSavedAreaLocations)
            {
                ChangeLogOptions.Parms.SavedAreaLocations = ChangeLogOptions.Parms.SavedAreaLocations.GetRange(0, maxSavedAreaLocations);
            }
            ChangeLogOptions.Parms.Save();
            DialogResult = true;
        }
    }
}
