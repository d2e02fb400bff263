/*
 * Startup page of the pending changes view, offering links to open a solution, Solution Explorer
 * or the team artifacts window. It also accepts drops. Each click handler hands off to a shared
 * utility or a Visual Studio global service. A drop is wrapped as a list-sourced RTC drag event
 * and raised through the default drag-and-drop service, which decides what the drop does.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.teamartifacts;
using Microsoft.VisualStudio.Shell;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace com.ibm.team.filesystem.ui.uiutil
{
    /// <summary>
    /// Interaction logic for PendingChangesInitialPage.xaml
    /// </summary>
    public partial class PendingChangesInitialPage : UserControl
    {
        internal PendingChangesControl ParentControl { get; set; }

        public PendingChangesInitialPage()
        {
            InitializeComponent();
        }

        private void OnClick_OpenSolution(object sender, RoutedEventArgs e)
        {
            ScmUtil.OpenSolutionAndProjectDialog(null);
        }

        private void OnClick_OpenSolutionExplorer(object sender, RoutedEventArgs e)
        {
            ScmUtil.OpenSolutionExplorer();
        }

        private void OnClick_OpenTeamArtifact(object sender, RoutedEventArgs e)
        {
            // If the service is not registered or does not implement ITeamArtifactUIProvider, the
            // as cast gives null and the click does nothing.
            ITeamArtifactUIProvider teamArtifactUI = Package.GetGlobalService(typeof(STeamArtifactUIProvider)) as ITeamArtifactUIProvider;
            if (teamArtifactUI != null)
            {
                teamArtifactUI.ShowTeamArtifactsToolWindow();
            }
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            // Marks the drop as coming from a list view before passing it to the shared drop
            // handling.
            RTCDragEventArgs args = new RTCDragEventArgs(e, DragObjectSourceView.List);
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCDropEvent(sender, args);
        }
    }
}
