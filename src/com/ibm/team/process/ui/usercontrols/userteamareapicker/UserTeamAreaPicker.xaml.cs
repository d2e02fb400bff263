/*
 * A WPF control that shows the UserTeamAreaDataProvider tree and reports which project area, team
 * area or user is chosen. SetRepositories loads the top-level nodes through a non-blocking
 * OperationRunner, with progress shown in Block_Progress. Expanded events go to
 * PendingChildrenComputer, which calls ComputeChildrenForPendingNodes to fetch a node's children
 * in the background. A selection sets exactly one of the three Selected properties and raises
 * UserTeamAreaSelected with matching arguments. The constructor creates a provider, but
 * ComputeChildrenForPendingNodes replaces the dataProvider field with the instance held by an
 * ObjectDataProvider resource.
 */
using com.ibm.team.foundation.ui;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using com.ibm.team.process.common;
using com.ibm.team.process.client;
using System.ServiceModel;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.process;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;

namespace com.ibm.team.process.ui.usercontrols.userteamareapicker
{
    /// <summary>
    /// Interaction logic for UserTeamAreaPicker.xaml
    /// </summary>
    public partial class UserTeamAreaPicker : UserControl
    {
        /// <summary>
        /// After a recognized selection exactly one of these three is non-null, and all stay null
        /// until the first one.
        /// </summary>
        public TeamAreaWorkingCopy SelectedTeamArea { get; private set; }
        public ProjectAreaWorkingCopy SelectedProjectArea { get; private set; }
        public ContributorDTO SelectedContributor { get; private set; }

        /// <summary>
        /// Key under which the constructor registers its provider in the control's resources.
        /// </summary>
        private const String PROCESS_DATA = "userteamareadata";

        /// <summary>
        /// Key looked up in PickerGrid's resources to find the ObjectDataProvider whose instance
        /// replaces dataProvider.
        /// </summary>
        private static String PROCESS_DATA_PROVIDER = "userteamareadataprovider";
        
        private PendingChildrenComputer pendingChildrenComputer;        

        private UserTeamAreaDataProvider dataProvider;

         public event EventHandler<UserTeamAreaSelectedEventArgs> UserTeamAreaSelected;

         
        public UserTeamAreaPicker()
        {
            dataProvider = new UserTeamAreaDataProvider();
            // Registered before InitializeComponent, so the resource exists when the markup is
            // loaded.
            this.Resources.Add(PROCESS_DATA, dataProvider);

            InitializeComponent();
            // Created after InitializeComponent with this control's Dispatcher.
            pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(ComputeChildrenForPendingNodes);
            // Registering on the TreeView catches the routed Expanded event bubbling up from every
            // TreeViewItem, at any depth.
            TreeView_UserTeamAreas.AddHandler(TreeViewItem.ExpandedEvent,new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
        }

        public void SetRepositories(List<ITeamRepository> repositories)
        {

            EmbeddedProgressViewer viewer = new EmbeddedProgressViewer(this.Block_Progress, true, null);
            com.ibm.team.foundation.core.operationrunner.OperationRunner<List< ITeamRepository>,Object> runner = new com.ibm.team.foundation.core.operationrunner.OperationRunner<List<ITeamRepository>,Object>(viewer);
            // Non-blocking, so Run returns before loading finishes; the delegate gets repositories
            // as its repos argument.
            runner.IsBlocking = false;
            runner.Run(delegate(List<ITeamRepository> repos, IProgressMonitor monitor)
            {
                // There are 100 units: 10 up front, 80 passed to the provider and 10 in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_PROJECT_AREA_INFORMATION, 100);
                try
                {
                    monitor.Worked(10);
                    // Uses whatever instance dataProvider holds at this moment, which may be the
                    // one ComputeChildrenForPendingNodes put there.
                    dataProvider.SetRepositories(repos, new SubProgressMonitor(monitor,80));
                    return null;
                }
                finally
                {
                    monitor.Worked(10);
                    monitor.Done();
                }
            }, repositories, null);

        }

       

        /// <summary>
        /// A null selection, or a handle of any other type, changes no property and raises no
        /// event.
        /// </summary>
        private void UserTeamArea_Selected(object sender, RoutedEventArgs e)
        {
            UserTeamAreaTreeItem item = TreeView_UserTeamAreas.SelectedItem as UserTeamAreaTreeItem;
            if ((item!=null) && (item.Handle is TeamAreaWorkingCopy))
            {
                SelectedTeamArea = item.Handle as TeamAreaWorkingCopy;
                SelectedProjectArea = null;
                SelectedContributor = null;
                OnUserTeamAreaSelected();
            }
            else if ((item != null) && (item.Handle is ProjectAreaWorkingCopy))
            {
                SelectedProjectArea = item.Handle as ProjectAreaWorkingCopy;
                SelectedTeamArea = null;
                SelectedContributor = null;
                OnUserTeamAreaSelected();
            }
            else if ((item != null) && (item.Handle is ContributorDTO))
            {
                SelectedContributor = item.Handle as ContributorDTO;
                SelectedTeamArea = null;
                SelectedProjectArea = null;
                OnUserTeamAreaSelected();
            }

        }



        /// <summary>
        /// Nothing is built unless there are subscribers. Team area is checked first, then project
        /// area, then contributor.
        /// </summary>
        private void OnUserTeamAreaSelected()
        {
            if (UserTeamAreaSelected != null)
            {
                UserTeamAreaSelectedEventArgs args = null;
                if (SelectedTeamArea != null)
                {
                    args = new UserTeamAreaSelectedEventArgs(SelectedTeamArea);
                }
                else if (SelectedProjectArea != null)
                {
                    args = new UserTeamAreaSelectedEventArgs(SelectedProjectArea);
                }
                else if (SelectedContributor != null)
                {
                    args = new UserTeamAreaSelectedEventArgs(SelectedContributor);
                }

                if (args != null)
                {
                    UserTeamAreaSelected(this, args);
                }
            }
        }

        /// <summary>
        /// Registered with PendingChildrenComputer. It returns an empty list when parent is not a
        /// UserTeamAreaTreeItem or no provider is found.
        /// </summary>
        private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                System.Windows.Data.ObjectDataProvider obj = PickerGrid.TryFindResource(PROCESS_DATA_PROVIDER) as System.Windows.Data.ObjectDataProvider;
                // Replaces the dataProvider field, so later SetRepositories calls also work on the
                // ObjectDataProvider's instance.
                dataProvider = obj.ObjectInstance as UserTeamAreaDataProvider;
                if (parent is UserTeamAreaTreeItem)
                {
                    UserTeamAreaTreeItem item = (UserTeamAreaTreeItem)parent;


                    if (dataProvider != null)
                    {
                        List<TreeItem> teamareastreeitems = dataProvider.PopulateChildrenTeamAreas(item,new SubProgressMonitor(monitor,80));
                        return teamareastreeitems;
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();

            }
            return new List<TreeItem>();
        }
       

    }


    /// <summary>
    /// Each constructor sets one property and nulls the other two, so a handler can test which one
    /// is non-null.
    /// </summary>
    public class UserTeamAreaSelectedEventArgs : EventArgs
    {

        public TeamAreaWorkingCopy TeamArea { get; private set; }

        public ProjectAreaWorkingCopy ProjectArea { get; private set; }

        public ContributorDTO Contributor { get; private set; }

        internal UserTeamAreaSelectedEventArgs(TeamAreaWorkingCopy teamArea)
        {
            this.TeamArea = teamArea;
            this.ProjectArea = null;
            this.Contributor = null;
        }

        internal UserTeamAreaSelectedEventArgs(ProjectAreaWorkingCopy projectArea)
        {
            this.ProjectArea = projectArea;
            this.TeamArea = null;
            this.Contributor = null;
        }

        internal UserTeamAreaSelectedEventArgs(ContributorDTO contributor)
        {
            this.Contributor = contributor;
            this.TeamArea = null;
            this.ProjectArea = null;
        }
    }


}
