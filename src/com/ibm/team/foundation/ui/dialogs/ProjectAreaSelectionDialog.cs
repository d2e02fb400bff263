using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Picks the project area (artifact provider) to link to; the filter box is labelled with the
    /// kind of artifact, and a check box under the list asks to create the artifact instead of
    /// picking an existing one (createCR).
    /// </summary>
    public class ProjectAreaSelectionDialog : SimpleSelectionDialog
    {
        private readonly CheckBox createCheckBox;

        /// <summary>
        /// True when OK was pressed with the create box checked.
        /// </summary>
        public bool createCR;

        public ProjectAreaSelectionDialog(DependencyObject parent, string title, List<SelectionListItem> items, string pickerTypeLabel, double width, double height)
            : base(parent, title, items, pickerTypeLabel, width, height)
        {
            createCheckBox = new CheckBox { Content = "Create", Margin = new Thickness(0, 5, 0, 0) };
            AddBelowList(createCheckBox);
        }

        public override void PerformAction()
        {
            createCR = createCheckBox.IsChecked == true;
            base.PerformAction();
        }
    }
}
