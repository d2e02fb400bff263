using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;


namespace com.ibm.team.scm.ui.wizards.NewRepositoryWorkspace
{
    public partial class NewRepositoryWorkspace_Page4
    {
        private readonly com.ibm.team.scm.ui.usercontrols.workspacepermission.VisibilitySelectionPage _Permission_Page;

        private readonly com.ibm.team.scm.ui.wizards.newrepositoryworkspace.NewWorkspaceWizardData data;

        public NewRepositoryWorkspace_Page4(NewRepositoryWorkspaceWizardController controller)
            : base(controller)
        {
            // The controller's wizard data may not be NewWorkspaceWizardData. In that case the
            // page stays bare, with no permission control, and the buttons are never enabled by
            // the events below.
            data = Controller.WizardData as com.ibm.team.scm.ui.wizards.newrepositoryworkspace.NewWorkspaceWizardData;
            DataContext = data;
                               
            InitializeComponent();

            if (data == null)
            {
                return;
            }

            // Set window title
            Title = SCMUILibraryResources.WorkspacePermissionDialog_WindowTitle;
 
            // Set panel information
            TopStackPanel.PanelName = SCMUILibraryResources.WorkspacePermissionDialog_Title;
            TopStackPanel.PanelSummary = SCMUILibraryResources.WorkspacePermissionDialog_DescriptionForWorkspace;
       
            // Load the extenal user control.
            _Permission_Page = new com.ibm.team.scm.ui.usercontrols.workspacepermission.VisibilitySelectionPage
                                            (com.ibm.team.scm.ui.usercontrols.workspacepermission.VisibilitySelectionPage.ItemType.Workspace,
                                            SCMUILibraryResources.Workspace_PublicVisibilityText,
                                            SCMUILibraryResources.Workspace_PrivateVisibilityText,
                                            SCMUILibraryResources.Workspace_ScopedVisibilityText,
                                            SCMUILibraryResources.Workspace_AccessGroupVisibilityText);
            // The visibility control is created in code and hosted in the placeholder grid.
            visibilitySelectionPage.Children.Add(_Permission_Page);

            //Subscribe to events for the VisibilitySelectionPage user control to notify appropriately during permission selection
            _Permission_Page.PermissionSelectionIncomplete += _Permission_Page_PermissionSelectionIncomplete;
            _Permission_Page.PermissionSelectionComplete += _Permission_Page_PermissionSelectionComplete;

            // Get list of contextId (project areas) for scope related data population
            List<com.ibm.team.process.common.ProjectAreaWorkingCopy> contextIdsList = ProcessClient.DefaultInstance.GetConnectedProjectAreas(data.MyRepository, true);

            // Set initial permission data for workspace
            if (data.Visibility == null)
            {
                // First visit defaults to private, owned by a contributor, not deferring to
                // another item.
                data.Visibility = new VisibilityData();
                data.Visibility.Visibility = com.ibm.team.scm.common.VisibilityData.PRIVATE_SCOPE;
                data.Visibility.DefersToItemId = null;
                data.Visibility.Repository = data.MyRepository;
                data.Visibility.OwnerType = FilesystemClient.CONTRIBUTOR;
            }

            data.Visibility.ProjectAreasInScope = contextIdsList;
            // The control receives the same VisibilityData instance held in the wizard data.
            _Permission_Page.PermissionData = data.Visibility;
        }

        /// <summary>
        /// The UI action will handle PermissionSelectionComplete event fired from the Visibility Selection user control
        ///  to enable appropriate wizard operations
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Permission_Page_PermissionSelectionComplete(object sender, EventArgs e)
        {
            // With no seed stream, there is no further page to go to, so only Finish is offered.
            // Otherwise Next is enabled and Finish keeps its current state.
            if (data.SeedStream == null)
            {
                //Workspace does not have a stream component, so cannot do scoped/access granted selection purposefully
                Button_Finish.IsEnabled = true;
                Button_Next.IsEnabled = false;
            }
            else
            {
                Button_Next.IsEnabled = true;
            }          
        }

        /// <summary>
        /// The UI action will handle PermissionSelectionIncomplete event fired from the Visibility Selection user control
        ///  to enable appropriate wizard operations
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Permission_Page_PermissionSelectionIncomplete(object sender, EventArgs e)
        {           
             // An incomplete selection blocks both ways forward. Back and Cancel stay available.
             Button_Finish.IsEnabled = false;
             Button_Next.IsEnabled = false;
        }


        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            GoBack();
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            GoNext();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Finishes the wizard
        /// </summary>

        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
                Controller.OnReturn(this, new WizardReturnEventArgs(
                                             com.ibm.team.foundation.ui.wizards.WizardResult.Finished,
                                             Controller.WizardData));
        }
    } // End Of Class 

} // End Of Project I.E. NameSpace
