using System.Windows;
using System.Windows.Controls;
using System;
using com.ibm.team.foundation.ui.wpf;


namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Interaction logic for SelectBuildTag.xaml
    /// </summary>

    public partial class SelectBuildTag
    {
        #region Constructors -----------------------------------------------------------------
        /// <summary>
        /// The constructor has parameters for the owner of the dialog box(the parent) 
        /// and the data associated with the selected tag(if any)
        /// </summary>
        /// <param name="parent">The owner as a DependencyObject</param>
        /// <param name="existingTags">The existing tags which has to be pre-filled in the text box</param>
        public SelectBuildTag(DependencyObject parent, String existingTags)
        {
            InitializeComponent();
            // The dialog's owner is set from the parent so it centres on it, as
            // WindowStartupLocation asks.
            WPFUtil.ParentToWin32Window(parent, this);
            // Initialize UI 
            okButton.IsEnabled = false;

            // Pre-fill any existing tags
            if (existingTags != null && !existingTags.Equals("") && tagText.Text != null)
            {
                // Setting the text raises TextChanged, which enables OK when the tags are not
                // blank.
                tagText.Text = existingTags;
            }
        }
        #endregion

        #region Worker method -----------------------------------------------------------------

        /// <summary>
        /// Called when the user hits the OK button
        /// </summary>
		/// <param name="sender">The button clicked</param>
        /// <param name="e">The button click event</param>
        private void OnOk(Object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        #endregion

        #region Getter method -------------------------------------------------------------------
        /// <summary>
        /// Used to retrieve the tags entered in the tag text box
        /// </summary>
        /// <returns>The text entered in the text box, excluding leading and trailing white spaces</returns>
        public String GetTag()
        {
            if (tagText.Text == null)
            {
                return null;
            }
            // The text is trimmed, so a value that was only white space would come back as an
            // empty string.
            return tagText.Text.Trim();
        }
        #endregion

        #region Private Methods --------------------------------------------------------------------

        private void TagText_TextChanged(Object sender, TextChangedEventArgs e)
        {
            // OK stays disabled while the box is empty or holds only white space.
            if (tagText.Text != null && !String.IsNullOrEmpty(tagText.Text.Trim()))
            {
                okButton.IsEnabled = true;
            }
            else
            {
                okButton.IsEnabled = false;
            }
        }
        #endregion
    }
}
