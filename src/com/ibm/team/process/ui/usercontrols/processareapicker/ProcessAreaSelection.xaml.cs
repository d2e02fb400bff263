/*
 * Hosts a checkable tree of project and team areas that is backed by a ProcessAreaDataProvider.
 * SetRepositories loads the root project areas through an OperationRunner, and RefreshCompleted
 * then either enables the tree or reports that nothing was fetched. Unloaded nodes carry
 * placeholder children, which PendingChildrenComputer resolves on expansion through
 * ComputeChildrenForPendingNodes; select all and deselect all resolve them eagerly. Each check
 * change leads to UpdateSelectionInformation, which rebuilds UpdatedProjectAreas and
 * UpdatedTeamAreas so that they hold only the areas whose state now differs from the list given to
 * SetRepositories.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Threading;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.common;
using Exception = System.Exception;
using com.ibm.team.process.ui.resources;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    /// <summary>
    /// Interaction logic for ProcessAreaSelection.xaml
    /// </summary>
    public partial class ProcessAreaSelection : UserControl
    {
        /// <summary>
        /// Resource key looked up on PickerGrid to find the ObjectDataProvider whose instance
        /// supplies lazily loaded children.
        /// </summary>
        private static string PROCESS_DATA_PROVIDER = "processdataprovider";
        /// <summary>
        /// Key under which the constructor registers dataProvider in this control's resources,
        /// before InitializeComponent runs.
        /// </summary>
        private static string PROCESS_DATA = "processareadata";

        public event EventHandler<ProcessAreaSelectedEventArgs> ProcessAreaSelected;
        
        public event EventHandler<EventArgs> NoProcessAreaFetched;

        private PendingChildrenComputer pendingChildrenComputer;
        private ProcessAreaDataProvider dataProvider;

        private int totalNumOfProjectAreas;
        /// <summary>
        /// Ids passed to SetRepositories as selectedProcessAreas; the provider starts each of these
        /// areas unchecked, so this list is the baseline for detecting changes.
        /// </summary>
        private List<string> orgProcessAreasList;

        //List of the newly changed Project & Team Areas
        public Dictionary<ProjectAreaWorkingCopy, bool> UpdatedProjectAreas;

        /// <summary>
        /// A value of true means the area is newly checked (it was in the original list), and false
        /// means it is newly unchecked; both dictionaries are cleared and refilled on every update.
        /// </summary>
        public Dictionary<TeamAreaWorkingCopy, bool> UpdatedTeamAreas;

        public ProcessAreaSelection()
        {
            orgProcessAreasList = new List<string>();

            UpdatedProjectAreas = new Dictionary<ProjectAreaWorkingCopy,bool>();
            UpdatedTeamAreas = new Dictionary<TeamAreaWorkingCopy,bool>();
            // Passing true makes the provider attach check events to root items and set their
            // initial checked state.
            dataProvider = new ProcessAreaDataProvider(true);
            this.Resources.Add(PROCESS_DATA, dataProvider);
            InitializeComponent();
                        

            // Root items are sorted ascending by each item's SortAttribute property; any existing
            // sort descriptions are cleared first.
            TreeView_ProcessAreas.Items.SortDescriptions.Clear();
            SortDescription sortByName = new SortDescription("SortAttribute", ListSortDirection.Ascending);
            TreeView_ProcessAreas.Items.SortDescriptions.Add(sortByName);

            // The computer is given ComputeChildrenForPendingNodes as its children provider, and
            // every TreeViewItem expansion in the tree is routed to it.
            pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            pendingChildrenComputer.ChildrenProviders += ComputeChildrenForPendingNodes;
            this.TreeView_ProcessAreas.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
            
            // Check changes raised by items that the provider creates arrive here and trigger a
            // selection recount.
            dataProvider.CheckStateChanged += new EventHandler(OnCheckStateChanged);          
        }
        public void SetRepositories(List<ITeamRepository> repositories,bool showTeamAreas, bool showUsers, List<string> selectedProcessAreas)
        {
            // A null list becomes an empty one so that later Contains calls work, while the
            // provider still receives the raw value, for which null means every area starts
            // checked.
            orgProcessAreasList = selectedProcessAreas ?? new List<string>();
            // Deselect all is enabled when at least one area starts unchecked; otherwise the
            // button is left as it is.
            if (orgProcessAreasList != null && orgProcessAreasList.Count > 0)
                Button_DeSelectAll.IsEnabled = true;
            EmbeddedProgressViewer embeddedProgressViewer = new EmbeddedProgressViewer(Block_Progress, true, null);
            OperationRunner<List<ITeamRepository>, object> runner = new OperationRunner<List<ITeamRepository>, object>(embeddedProgressViewer);
            runner.IsBlocking = true;
            runner.Run(delegate(List<ITeamRepository> repos, IProgressMonitor monitor)
            {
                // Work budget: 10 up front, 80 for the provider's refresh and 10 in the finally
                // block, totalling 100.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_PROJECT_AREA_INFORMATION, 100);
                try
                {                   
                    monitor.Worked(10);
                    dataProvider.ShowTeamAreas = showTeamAreas;
                    dataProvider.SetRepositories(repos, selectedProcessAreas, new SubProgressMonitor(monitor, 80));
                    return null;
                }
                finally
                {
                    monitor.Worked(10);
                    monitor.Done();
                }
            }, repositories, this.RefreshCompleted);
        }

        public void SetRepositories(List<ITeamRepository> repositories, bool showTeamAreas, List<string> selectedProcessAreas)
        {
            SetRepositories(repositories, showTeamAreas, false, selectedProcessAreas);
        }
        /// <summary>
        /// When the run is cancelled, nothing changes; an error is reported through
        /// ExceptionHandler and the tree stays as it was.
        /// </summary>
        private void RefreshCompleted(List<ITeamRepository> repositories, object result, bool isCancelled, Exception error)
        {
            if (isCancelled)
                return;

            if (error != null)
                ExceptionHandler.Handle(ProcessUIResources.ERROR_TITLE, ProcessUIResources.ERROR_FETCHING_PROCESS_AREAS_MESSAGE, error);
            else
            {
                // With no root items, both buttons are disabled and NoProcessAreaFetched is
                // raised, which also disables the tree; a null item collection falls through and
                // enables the tree.
                if (dataProvider.items != null && dataProvider.items.Count <= 0)
                {
                    Button_SelectAll.IsEnabled = false;
                    Button_DeSelectAll.IsEnabled = false;
                    NoProcessAreaFetchedRaiseEvent();
                    return;
                }
                else
                    TreeView_ProcessAreas.IsEnabled = true;
            }
        }


        /// <summary>
        /// Worked example: area A is in orgProcessAreasList, so it started unchecked; once checked,
        /// it is recorded as true. Area B is not in the list, so it started checked; once
        /// unchecked, it is recorded as false. Unchanged areas and areas in the indeterminate
        /// (null) state are recorded nowhere.
        /// </summary>
        private void FetchFilteredElements()
        {
            ItemCollection items = TreeView_ProcessAreas.Items;
            foreach (Object obj in items)
            {
                ProcessAreaTreeItem roots = obj as ProcessAreaTreeItem;
                if (roots == null)
                    continue;

                ProjectAreaWorkingCopy pawc = roots.Handle as ProjectAreaWorkingCopy;                
                if (roots.IsChecked == false && !orgProcessAreasList.Contains(pawc.DTO.ItemId))
                {
                    UpdatedProjectAreas.Add(pawc, false);
                }

                else if (roots.IsChecked == true && orgProcessAreasList.Contains(pawc.DTO.ItemId))
                {
                    UpdatedProjectAreas.Add(pawc, true);
                }

                FetchFilteredTeamAreas(roots);
            }
        }


        /// <summary>
        /// Depth-first over the children that are already loaded, so areas beneath nodes that still
        /// hold a placeholder are not examined.
        /// </summary>
        private void FetchFilteredTeamAreas(ProcessAreaTreeItem parent)
        {
            if (parent == null)
                return;
            IList<TreeItem> children = parent.SubItems;
            foreach (TreeItem child in children)
            {
                if (child is ProcessAreaTreeItem)
                {
                    ProcessAreaTreeItem pChild = child as ProcessAreaTreeItem;
                    
                    if (pChild != null)
                    {
                        TeamAreaWorkingCopy tawc = pChild.Handle as TeamAreaWorkingCopy;
                        if (pChild.IsChecked == false && !orgProcessAreasList.Contains(tawc.ItemId))
                        {
                            UpdatedTeamAreas.Add(tawc, false);
                        }
                        else if (pChild.IsChecked == true && orgProcessAreasList.Contains(tawc.ItemId))
                        {
                            UpdatedTeamAreas.Add(tawc, true);
                        }
                    }
                    FetchFilteredTeamAreas(pChild);
                }
            }
            return;
        }

        /// <summary>
        /// Sets each root's state, loads its pending children synchronously, then applies the same
        /// state to the whole loaded subtree, which can query the server once for every unexpanded
        /// node.
        /// </summary>
        private void CheckAllItems(bool check)
        {
            ItemCollection items = TreeView_ProcessAreas.Items;
            foreach (Object obj in items)
            {
                ProcessAreaTreeItem parent = obj as ProcessAreaTreeItem;
                if (parent == null)
                {
                    continue;
                }
                parent.SetCheckedState(check);
                // Check to see if the parent has any unexpanded children 
                if (PendingChildrenComputer.HasUnresolvedChildren(parent))
                {
                    // If so, wait for them to be resolved before checking/unchecking all child items 
                    IList<TreeItem> resolvedChildren = this.ComputeChildrenForPendingNodes(parent, new NullProgressMonitor());
                    // The placeholder is replaced by the resolved children so that the recursion
                    // below reaches them and later expansion does not fetch them again.
                    parent.Clear();
                    foreach (TreeItem child in resolvedChildren)
                    {
                        parent.Add(child);
                    }
                }
                CheckAllChildItems(parent, check);                
            }

            // Each SetCheckedState call has already queued an update through OnCheckStateChanged;
            // this call recomputes the selection immediately as well.
            UpdateSelectionInformation();
        }

        private void CheckAllChildItems(ProcessAreaTreeItem parent, bool check)
        {
            IList<TreeItem> children = parent.SubItems;
            foreach (TreeItem child in children)
            {
                ProcessAreaTreeItem pChild = child as ProcessAreaTreeItem;
                if (pChild != null)
                {
                    pChild.SetCheckedState(check);
                    if (PendingChildrenComputer.HasUnresolvedChildren(pChild))
                    {
                        IList<TreeItem> resolvedChildren = this.ComputeChildrenForPendingNodes(pChild, new NullProgressMonitor());
                        pChild.Clear();
                        foreach (TreeItem subchild in resolvedChildren)
                        {
                            pChild.Add(subchild);
                        }
                    }
                    CheckAllChildItems(pChild, check);
                }                
            }            
        }

        void selectAll_Click(object sender, RoutedEventArgs e)
        {
            // Select all items 
            CheckAllItems(true);
        }

        void unselectAll_Click(object sender, RoutedEventArgs e)
        {
            // De-select all items 
            CheckAllItems(false);
        }

        private void OnCheckStateChanged(object sender, EventArgs e)
        {
            // The update is queued at Background priority on this control's dispatcher, so it runs
            // after the current work rather than inside the item's setter.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Threading.ThreadStart(this.UpdateSelectionInformation));
        }
        private void UpdateSelectionInformation()
        {
            // Both change dictionaries are rebuilt from scratch, so no change recorded earlier
            // survives a state that has since been reverted.
            totalNumOfProjectAreas = TreeView_ProcessAreas.Items.Count;
            UpdatedProjectAreas.Clear();
            UpdatedTeamAreas.Clear();

            FetchFilteredElements();
                        
            int numOfItemsSelected = UpdatedProjectAreas.Count + UpdatedTeamAreas.Count;
        }

        /// <summary>
        /// Fetches children for a node that still holds a placeholder, giving 10 units of work up
        /// front, 80 to the provider and 10 at the end.
        /// </summary>
        private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            // if computing children of a team area, make sure the data provider is updated to map to the correct item and its repo 
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                ObjectDataProvider odp = this.PickerGrid.TryFindResource(PROCESS_DATA_PROVIDER) as ObjectDataProvider;
                // The field is replaced by the instance held in the resource, and later calls use
                // that instance.
                dataProvider = odp.ObjectInstance as ProcessAreaDataProvider;
                if (parent is ProcessAreaTreeItem)
                {
                    ProcessAreaTreeItem item = (ProcessAreaTreeItem)parent;
                    if (dataProvider != null)
                    {
                        List<TreeItem> children = dataProvider.PopulateChildrenTeamAreas(item, new SubProgressMonitor(monitor, 80));
                        return children;
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
            // Reached when the parent is not a ProcessAreaTreeItem or the resource yields no
            // provider, so the node ends up with no children.
            return new List<TreeItem>();
        }

        private void NoProcessAreaFetchedRaiseEvent()
        {
            // The tree is disabled before any NoProcessAreaFetched handler runs.
            TreeView_ProcessAreas.IsEnabled = false;
            if (NoProcessAreaFetched != null)
            {
                NoProcessAreaFetched(this, new EventArgs());
            }
        }

    }
}
