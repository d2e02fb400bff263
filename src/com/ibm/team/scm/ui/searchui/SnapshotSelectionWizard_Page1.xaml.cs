using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.scm.ui.searchui {
   /// <summary>
   /// Interaction logic for SnapshotSelectionWizard_Page1.xaml
   /// page 1 of snapshot wizard.
   /// </summary>
   public partial class SnapshotSelectionWizard_Page1 : RTCPage {

      private SnapshotSelectionWizardData data = null;

      /// <summary>
      /// Instantiate a Page1.
      /// </summary>
      /// <param name="windowTitle">The title of the wizard.</param>
      /// <param name="wizardController">The wizard controller.</param>
      public SnapshotSelectionWizard_Page1(String windowTitle, WizardController wizardController)
        : base(windowTitle, wizardController) {
        this.InitializeComponent();
        data = Controller.WizardData as SnapshotSelectionWizardData;

        // Set the data contect of the whole page to the state object which 
        // is set in the controller.  Anything on this page can just bind to
        // the object being used by all pages in the wizard.
        this.DataContext = data;
        this.ButtonPanel.SetNavigationHandler(this);

        // Binds the picker to the shared wizard data so a selection made earlier is still known
        // when the user comes back to this page.
        this.WorkspaceStreamPicker.InitPicker(data.WorkspaceStreamPickerData);
        // A double-click selects and advances in one step, so the Next button does not have to be
        // enabled first.
        this.WorkspaceStreamPicker.WorkspaceStreamDoubleClicked += PerformOpenWorkspaceStream;
        this.WorkspaceStreamPicker.WorkspaceStreamSelected += PerformWorkspaceStreamSelected;
        this.WorkspaceStreamPicker.WorkspaceStreamUnselected += PerformWorkspaceStreamUnselected;
      }

      /// <summary>
      /// Reads the selection again instead of relying on a prior Selected event, since page 2 reads
      /// SelectedWorkspace.ItemId and must not find it null.
      /// </summary>
      private void PerformOpenWorkspaceStream(object sender, EventArgs e) {
         data.SelectedWorkspace = this.WorkspaceStreamPicker.GetSelectedWorkspaceStream();
         GoNext();
      }

      private void PerformWorkspaceStreamSelected(object sender, EventArgs e) {
         data.SelectedWorkspace = this.WorkspaceStreamPicker.GetSelectedWorkspaceStream();
         this.ButtonPanel.EnableNextButton = true;
      }

      /// <summary>
      /// Clearing the selection also disables Next, so page 2 can never be reached without a
      /// workspace or stream.
      /// </summary>
      private void PerformWorkspaceStreamUnselected(object sender, EventArgs e) {
         data.SelectedWorkspace = null;
         this.ButtonPanel.EnableNextButton = false;
      }
   }
}
