using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    public partial class ProcessAreaPicker : UserControl
    {

        private static string PROCESS_DATA_PROVIDER = "processdataprovider";
        private static string PROCESS_DATA = "processdata";

        /// <summary>
        /// The event to be raised when a Process Area(Team Area) is selected.
        /// </summary>
        public event EventHandler<ProcessAreaSelectedEventArgs> ProcessAreaSelected;

        public event EventHandler<EventArgs> NoProcessAreaFetched;

        /// <summary>
        /// Returns SelectedTeamArea Object. 
        /// </summary>
        public TeamAreaWorkingCopy SelectedTeamArea { get; private set; }

        /// <summary>
        /// Returns SelectedProjectArea Object. 
        /// </summary>
        public ProjectAreaWorkingCopy SelectedProjectArea { get; private set; }

        private PendingChildrenComputer pendingChildrenComputer;

        private ProcessAreaDataProvider dataProvider;

        public ProcessAreaPicker()
        {
            dataProvider = new ProcessAreaDataProvider();
            // The XAML resolves processdata through StaticResource, so it must be in Resources
            // before InitializeComponent runs.
            Resources.Add(PROCESS_DATA, dataProvider);
            InitializeComponent();

            //treeview elements are displayed in sorted order
            TreeView_ProcessAreas.Items.SortDescriptions.Clear();
            // Sorting goes by each item's SortAttribute property, ascending, so the tree order
            // never depends on the order the provider returns items in.
            SortDescription description = new SortDescription("SortAttribute", ListSortDirection.Ascending);
            TreeView_ProcessAreas.Items.SortDescriptions.Add(description);
            // child nodes computation required for dynamic load of treeview
            pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
            pendingChildrenComputer.ChildrenProviders += ComputeChildrenForPendingNodes;
            // Registering on the TreeView catches the routed Expanded event from every nested
            // TreeViewItem, so branches at any depth load their children on demand.
            TreeView_ProcessAreas.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
        }

        /// <summary>
        /// Sets the repository for Connection and displays the result.
        /// </summary>
        /// <param name="repositories">The list of repositories for Connection.</param>
        /// <param name="showTeamAreas">The boolean value to show team areas.</param>
        public void SetRepositories(List<ITeamRepository> repositories, bool showTeamAreas, bool showUsers)
        {
            EmbeddedProgressViewer view = new EmbeddedProgressViewer(Block_Progress, true, null);
            OperationRunner<List<ITeamRepository>, Object> operationRunner = new OperationRunner<List<ITeamRepository>, Object>(view);
            // Blocking mode is set so the picker cannot be used while the areas are being fetched.
            operationRunner.IsBlocking = true;
            operationRunner.Run(delegate(List<ITeamRepository> repos, IProgressMonitor monitor)
            {
                // The 100 work units split as 10 before the fetch, 80 for the provider and 10 in
                // the finally block, so the bar reaches 100 even if the fetch throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_PROJECT_AREA_INFORMATION, 100);

                try
                {
                    monitor.Worked(10);
                    // create treeitems at both project and team area levels recursively
                    dataProvider.ShowTeamAreas = showTeamAreas;
                    dataProvider.SetRepositories(repos, new SubProgressMonitor(monitor, 80));
                    return null;
                }
                finally
                {
                    monitor.Worked(10);
                    monitor.Done();
                }
            }, repositories, RefreshCompleted);
        }

        /// <summary>
        /// Runs when the fetch operation ends, whether it completed, failed or was cancelled. A
        /// cancelled or failed fetch returns before IsEnabled is changed, so the tree keeps
        /// whatever enabled state it had.
        /// </summary>
        private void RefreshCompleted(List<ITeamRepository> repositories, object result, bool isCancelled, Exception error)
        {
            //if the operation was cancelled
            if (isCancelled) { return; }
            //if error in getting connected project area
            if (error != null)
            {
                ExceptionHandler.Handle(ProcessUIResources.ERROR_TITLE, ProcessUIResources.ERROR_FETCHING_PROCESS_AREAS_MESSAGE, error);
                return;
            }
            //no treeitems fetched disables the treeview elements
            if (dataProvider.items != null && dataProvider.items.Count <= 0)
            {
                NoProcessAreaFetchedRaiseEvent();
                return;
            }
            //enable the treeview elements
            TreeView_ProcessAreas.IsEnabled = true;
        }

        /// <summary>
        /// Sets the repository for Connection and displays the result.
        /// </summary>
        /// <param name="repositories">The list of repositories for Connection.</param>
        /// <param name="showTeamAreas">The boolean value to show team areas.</param>
        public void SetRepositories(List<ITeamRepository> repositories, bool showTeamAreas)
        {
            SetRepositories(repositories, showTeamAreas, false);
        }

        /// <summary>
        /// Sets the repository for Connection and displays the result.
        /// </summary>
        /// <param name="repositories">The list of repositories for Connection.</param>
        public void SetRepositories(List<ITeamRepository> repositories)
        {
            SetRepositories(repositories, true);
        }

        /// <summary>
        /// Selecting the TreeView Item is handled through this event method.
        /// </summary>
        private void ProcessArea_Selected(object sender, RoutedEventArgs e)
        {
            ProcessAreaTreeItem item = TreeView_ProcessAreas.SelectedItem as ProcessAreaTreeItem;
            // The team area check comes first. Each branch clears the other selection, so at most
            // one of SelectedTeamArea and SelectedProjectArea is non-null.
            if (item != null && item.Handle is TeamAreaWorkingCopy)
            {
                SelectedTeamArea = item.Handle as TeamAreaWorkingCopy;
                SelectedProjectArea = null;
                OnProcessAreaSelected();
            }
            else if (item != null && item.Handle is ProjectAreaWorkingCopy)
            {
                SelectedProjectArea = item.Handle as ProjectAreaWorkingCopy;
                SelectedTeamArea = null;
                OnProcessAreaSelected();
            }
        }

        /// <summary>
        /// Checks if the treeviewItem its ProjectAreaWorkingCopy or TeamAreaWorkingCopy and 
        /// Raises the event ProcessAreaSelected accordingly.
        /// </summary>
        private void OnProcessAreaSelected()
        {
            if (ProcessAreaSelected != null)
            {
                ProcessAreaSelectedEventArgs eventArgs;

                if (SelectedTeamArea != null)
                {
                    eventArgs = new ProcessAreaSelectedEventArgs(SelectedTeamArea);
                }
                else
                {
                    // Reached only when a project area was just selected, because both callers set
                    // exactly one of the two properties.
                    eventArgs = new ProcessAreaSelectedEventArgs(SelectedProjectArea);
                }
                ProcessAreaSelected(this, eventArgs);
            }
        }

        /// <summary>
        /// Get children that needs to represent all children instead of Pending List Items
        /// </summary>
        private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            // Uses the same 10/80/10 split of 100 work units as the initial fetch.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100);

            try
            {
                monitor.Worked(10);

                // Find the process area data provider resource of the picker grid
                ObjectDataProvider dataSource = PickerGrid.TryFindResource(PROCESS_DATA_PROVIDER) as ObjectDataProvider;
                // This reassigns the field from the grid's ObjectDataProvider, whose
                // ObjectInstance is the same processdata resource added in the constructor.
                dataProvider = dataSource.ObjectInstance as ProcessAreaDataProvider;
                if (parent is ProcessAreaTreeItem)
                {
                    ProcessAreaTreeItem item = (ProcessAreaTreeItem)parent;
                    if (dataProvider != null)
                    {
                        // computes the children of Team area TeamAreaWorkingCopy 
                        List<TreeItem> data = dataProvider.PopulateChildrenTeamAreas(item, new SubProgressMonitor(monitor, 80));
                        return data;
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
            // A parent that is not a ProcessAreaTreeItem, or a missing provider, gives an empty
            // child list rather than null.
            return new List<TreeItem>();
        }

        /// <summary>
        /// Invokes the event NoProcessAreaFetched if no ProcessAreaFetched.
        /// </summary>
        private void NoProcessAreaFetchedRaiseEvent()
        {
            //disable the treeView elements
            TreeView_ProcessAreas.IsEnabled = false;
            if (NoProcessAreaFetched != null)
            {
                NoProcessAreaFetched(this, new EventArgs());
            }
        }

    }
}
