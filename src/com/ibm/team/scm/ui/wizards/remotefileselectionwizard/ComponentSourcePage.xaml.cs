/*
 * Lets the user choose where the component version comes from: a baseline, a snapshot, or a
 * workspace or stream. Each radio button change runs OnSourceSelection, which records the choice
 * as two flags on the shared RemoteFileSelectionData and leaves the wizard ready to go Next but
 * not to Finish.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using com.ibm.team.foundation.ui.wizards;

using com.ibm.team.repository.common;

using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.scm.ui.wizards.remotefileselectionwizard;

namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    /// <summary>
    /// Interaction logic for ComponentSourcePage.xaml
    /// </summary>
    public partial class ComponentSourcePage : RTCPage
    {
        private RemoteFileSelectionData data;
        public ComponentSourcePage(SelectRemoteFileWizardController controller)
        {

            Controller = controller;
            this.DataContext = data;
            data = Controller.WizardData as RemoteFileSelectionData;
            InitializeComponent();
            // wire up page navigation
            ButtonPanel.SetNavigationHandler(this);

        }
        private void OnSourceSelection(object sender, RoutedEventArgs e)
        {
            // ButtonPanel may not be set yet if this handler runs during InitializeComponent; the
            // source flags below are still recorded in that case.
            if (ButtonPanel != null)
            {
                ButtonPanel.EnableNextButton = true;
                ButtonPanel.EnableFinishButton = false;
            }
            // The three choices map to the flag pairs (true, false), (false, true) and (false,
            // false), so a workspace or stream is marked by both flags being false.
            if (RadioButton_ComponentBaseline.IsChecked == true)
            {
                data.SelectBaselineAsSource = true;
                data.SelectBaselineSetAsSource = false;
            }
            else if (RadioButton_ComponentFromSnapshot.IsChecked == true)
            {
                data.SelectBaselineAsSource = false;
                data.SelectBaselineSetAsSource = true;
            }
            else if (RadioButton_ComponentFromWorkspaceStream.IsChecked == true)
            {
                data.SelectBaselineAsSource = false;
                data.SelectBaselineSetAsSource = false;
            }
        }


        /// <summary>
        /// Finish has no action here; choosing a source only turns on Next.
        /// </summary>
        public override void Finish()
        {

        }


    }
}
