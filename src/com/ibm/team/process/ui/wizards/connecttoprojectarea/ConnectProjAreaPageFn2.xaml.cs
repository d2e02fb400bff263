/*
 * Wizard page that lists the selected repository's project areas as check boxes and records which
 * ones to connect or disconnect. The tree root starts with a placeholder child.
 * PendingChildrenComputer fills it by calling PopulateProjectAreas, which checks each area that is
 * already connected. Check changes and newly added children queue a refresh of the selection count
 * through the dispatcher. Toggling the archived check box rebuilds the tree. Finish compares each
 * item's check state with the current connection state, fills the wizard data's connect and
 * disconnect lists, and returns the data to the controller.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.process.ui.wizards.connecttoprojectarea
{
    /// <summary>
    /// Interaction logic for ConnectProjAreaPageFn2.xaml
    /// </summary>
    public partial class ConnectProjAreaPageFn2 : RTCPage
    {
        /// <summary>
        /// Wizard state shared with the other pages; it is also the page's DataContext for
        /// bindings.
        /// </summary>
        private ConnectToProjectAreaWizardData data;

        /// <summary>
        /// Number of root children, refreshed each time UpdateSelectionInformation runs.
        /// </summary>
        private int totalNumOfProjectAreas;

        /// <summary>
        /// Root whose children are the project area items. It is created once in RepaintTree and
        /// cleared on each repaint.
        /// </summary>
        private TreeItem root = null;
        /// <summary>
        /// Shared by every project area item. Its UpdateGrayState override does nothing, so no
        /// partial (gray) state is computed.
        /// </summary>
        private readonly ConnectProjectAreaCheckStrategy allItemsCheckStrategy;
        /// <summary>
        /// Created by the first RepaintTree call and reused afterwards, so its handlers are
        /// registered only once.
        /// </summary>
        private PendingChildrenComputer pendingChildrenComputer;
        /// <summary>
        /// Allows the special jump to a new first page in GoBack to happen only once.
        /// </summary>
        private bool firstTimeBackClick = true;

        public ConnectProjAreaPageFn2(WizardController controller)
            : base(controller)
        {

            data = controller.WizardData as ConnectToProjectAreaWizardData;
            DataContext = data;
            allItemsCheckStrategy = new ConnectProjectAreaCheckStrategy(Dispatcher);

            InitializeComponent();

            // Archived areas are shown by default when any connected project area is archived.
            // This way an archived area that is already connected appears checked instead of
            // hidden.
            data.IncludeArchivedProjects = AreThereArchivedProjectsConnected();
            if (root == null)
            {
                RepaintTree();
            }
            ButtonPanel.SetNavigationHandler(this);

            // Uses the connection name when it has non-blank text, and otherwise falls back to the
            // repository URI.
            String projectName = String.Empty;
            // Setting names
            if (!String.IsNullOrEmpty(data.SelectedRepository.Handle.ConnectionInfo.Name) 
                && data.SelectedRepository.Handle.ConnectionInfo.Name.Trim().Length != 0)
                projectName = data.SelectedRepository.Handle.ConnectionInfo.Name;
            else
                projectName = data.SelectedRepository.Handle.ConnectionInfo.RepositoryURI;
            TextBox_ConnectToPojAreas.Text = String.Format(ProcessUIResources.CONNECT_TO_PA, projectName);
            UpdateSelectionInformation();
        }

        private bool AreThereArchivedProjectsConnected()
        {
            // Only used to choose the initial value of IncludeArchivedProjects.
            List<ProjectAreaWorkingCopy> preselectedPA = ProcessClient.DefaultInstance.GetConnectedProjectAreas();
            foreach (ProjectAreaWorkingCopy pA in preselectedPA)
            {
                if (pA.DTO.Archived)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Children provider for PendingChildrenComputer, which registers it in RepaintTree.
        /// Progress is split into 100 units: 10 at start, 70 for the server fetch and 20 once items
        /// are built. The root passed in becomes each item's parent.
        /// </summary>
        private List<TreeItem> PopulateProjectAreas(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> newItems = new List<TreeItem>();

            List<ProjectAreaWorkingCopy> projAreasWC = new List<ProjectAreaWorkingCopy>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_PROJECT_AREAS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                // Get list of project areas
                projAreasWC = ProcessFactory.GetProcessClient().
                    GetAllProjectAreas(data.SelectedRepository.Handle, false,
                    new SubProgressMonitor(monitor, 70));

                Uri imageUri = ProcessImageCollection
                    .GetImageUri("projectarea_obj.gif");

                // now add the stuff to the tree....
                List<ProjectAreaWorkingCopy> displayProjAreasWC = new List<ProjectAreaWorkingCopy>();
                // With archived areas excluded, only areas whose DTO is not archived are listed.
                if (data.IncludeArchivedProjects)
                {
                    foreach (ProjectAreaWorkingCopy pAWC in projAreasWC)
                    {
                        displayProjAreasWC.Add(pAWC);
                    }
                }
                else
                {
                    foreach (ProjectAreaWorkingCopy pAWC in projAreasWC)
                    {
                        if (!pAWC.DTO.Archived)
                        {
                            displayProjAreasWC.Add(pAWC);
                        }
                    }
                }
                foreach (ProjectAreaWorkingCopy projAreaWC in displayProjAreasWC)
                {
                    Uri imageUriToBeUsed = imageUri;
                    bool isItemChecked = false;

                    // Pre-checks areas that are already connected, so Finish only records actual
                    // changes.
                    if (ProcessClient.DefaultInstance.IsProjectAreaConnected(projAreaWC))
                    {
                        isItemChecked = true;
                    }

                    // Archived areas keep their place in the list but get a separate icon.
                    if (projAreaWC.DTO.Archived)
                    {
                        imageUriToBeUsed = ProcessImageCollection.GetImageUri("projectarea_archived_obj.gif");
                    }
                    CheckboxTreeItem item = new CheckboxTreeItem(projAreaWC.DTO.Name,
                        imageUriToBeUsed, parent, projAreaWC, isItemChecked, allItemsCheckStrategy);
                    // Every item reports its check changes, so the selection count stays current.
                    item.CheckStateChanged += OnCheckStateChanged;
                    newItems.Add(item);
                }
                monitor.Worked(20);
            }
            finally
            {
                // Runs even if fetching throws, so the monitor is always completed.
                monitor.Done();
            }
            return newItems;
        }

        private void ProjectAreasAdded(object sender, EventArgs e)
        {
            // Queued at Background priority instead of run inline, so the count is taken after the
            // tree has taken in the new children.
            Dispatcher.BeginInvoke(DispatcherPriority.Background,
               (ThreadStart)UpdateSelectionInformation);
        }

        private void OnCheckStateChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart)UpdateSelectionInformation);
        }

        private void UpdateSelectionInformation()
        {
            // Counts root's direct children, which are the project area items once loading has
            // finished.
            totalNumOfProjectAreas = root.Count;
            int selected = GetCheckedElements().Count;
            this.TextBox_SelectionCount.Text = String.Format(ProcessUIResources.PROJECT_AREA_ITEM_SELECTION,
                selected, totalNumOfProjectAreas);
            if (selected > 0)
            {
                Button_DeSelectAll.IsEnabled = true;
            }
            else
            {
                Button_DeSelectAll.IsEnabled = false;
            }
        }

        private List<ProjectAreaWorkingCopy> GetCheckedElements()
        {
            List<ProjectAreaWorkingCopy> projectAreas = new List<ProjectAreaWorkingCopy>();
            foreach (TreeItem item in root)
            {
                CheckboxTreeItem treeItem = item as CheckboxTreeItem;
                if (treeItem != null)
                {
                    // Null (indeterminate) counts as selected here, while Finish only connects
                    // items whose state is exactly true.
                    if (treeItem.IsChecked != false)
                    {
                        ProjectAreaWorkingCopy projGroupCriteriaType = treeItem.Handle
                            as ProjectAreaWorkingCopy;
                        projectAreas.Add(projGroupCriteriaType);
                    }
                }
            }
            return projectAreas;
        }

        /// <summary>
        /// Recurses into children, although the project area items added by PopulateProjectAreas
        /// have none.
        /// </summary>
        private void UncheckAllItems(TreeItem parent)
        {
            foreach (TreeItem item in parent)
            {
                CheckboxTreeItem childCheckboxTreeItem = item as CheckboxTreeItem;

                if (childCheckboxTreeItem != null)
                {
                    childCheckboxTreeItem.SetCheckedState(false);
                    UncheckAllItems(childCheckboxTreeItem);
                }
            }
        }

        /// <summary>
        /// Clears every item first. When check is true it then sets IsChecked on the top-level
        /// items only, and the count is refreshed in either case.
        /// </summary>
        private void CheckAllItems(bool check)
        {
            UncheckAllItems(root);
            if (check)
            {
                foreach (TreeItem item in root)
                {
                    CheckboxTreeItem childCheckboxTreeItem = item as CheckboxTreeItem;
                    if (childCheckboxTreeItem != null)
                    {
                        childCheckboxTreeItem.IsChecked = true;
                    }
                }
            }
            UpdateSelectionInformation();
        }

        private void selectAll_Click(object sender, RoutedEventArgs e)
        {
            CheckAllItems(true);
        }

        private void unselectAll_Click(object sender, RoutedEventArgs e)
        {
            CheckAllItems(false);
        }

        private void RepaintTree()
        {
            if (pendingChildrenComputer == null)
            {
                pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
                pendingChildrenComputer.ChildrenProviders += PopulateProjectAreas;
                pendingChildrenComputer.ChildrenAdded += ProjectAreasAdded;

                this.AddHandler(TreeViewItem.ExpandedEvent,
                    new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
            }

            // The root whose children we want listed.
            if (root == null)
            {
                root = new TreeItem("Root", null, null, null);
            }

            // Clearing drops the previous items and any checks the user made. The rebuilt items
            // are checked again from connection state alone.
            root.Clear();
            // The placeholder stands in for the children until the computer has loaded the real
            // ones.
            root.Add(new UnresolvedChildrenPlaceholderItem(root));
            TreeView_ProjectAreas.DataContext = root;

            // Starts loading root's children through PopulateProjectAreas; ProjectAreasAdded runs
            // once they arrive.
            pendingChildrenComputer.StartPendingChildrenComputation(root, null);
        }

        private void CheckBox_IncludeArchived_Checked(object sender, RoutedEventArgs e)
        {
            data.IncludeArchivedProjects = true;
            RepaintTree();
        }

        private void CheckBox_IncludeArchived_Unchecked(object sender, RoutedEventArgs e)
        {
            data.IncludeArchivedProjects = false;
            RepaintTree();
        }

        /// <summary>
        /// Navigate to previous page.
        /// </summary>
        public override void GoBack()
        {
            // When the repository was preselected, the first Back navigates to a newly created
            // first page. The flag is then cleared and later Backs use normal navigation history.
            if (data.IsPreSelectedRepository && firstTimeBackClick)
            {
                firstTimeBackClick = false;
                data.IsPreSelectedRepository = false;
                NavigationService.Navigate(Controller.CreateFirstPage());
                return;
            }
            NavigationService.GoBack();
        }

        public override void Finish()
        {
            // Shows a wait cursor while the lists are built; the finally block restores the
            // previous one even on error.
            Cursor origCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                // Resets the connect and disconnect lists so that a repeated Finish starts from
                // scratch.
                data.InitializeProjectAreas();
                foreach (TreeItem item in root)
                {
                    CheckboxTreeItem treeItem = item as CheckboxTreeItem;
                    if (treeItem != null)
                    {
                        ProjectAreaWorkingCopy projAreaWC = treeItem.Handle
                            as ProjectAreaWorkingCopy;

                        // A true check connects an area that is not yet connected. A false or null
                        // check disconnects an area that is connected. Unchanged areas are left
                        // out of both lists.
                        if (treeItem.IsChecked == true)
                        {
                            if (!ProcessFactory.GetProcessClient().IsProjectAreaConnected(projAreaWC))
                            {
                                data.AddProjectAreaToConnect(projAreaWC);
                            }
                        }
                        else
                        {
                            if (ProcessFactory.GetProcessClient().IsProjectAreaConnected(projAreaWC))
                            {
                                data.AddProjectAreaToDisconnect(projAreaWC);
                            }
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                // Logs and rethrows, so OnReturn is not reached when building the lists fails.
                RTCTrace.Msg(TraceLevel.Error, "In ConnectToProjectAreaFn2::Finish: Error in connecting to project areas " + e1);
                throw;
            }
            finally
            {
                Mouse.OverrideCursor = origCursor;
            }

            // Hands the filled wizard data back to the controller with a FINISH result.
            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.FINISH, data));
        }
        /// <summary>
        /// AllItemsCheckStrategy implementation.
        /// </summary>
        public class ConnectProjectAreaCheckStrategy : AllItemsCheckStrategy
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="dispatcher">dispatcher</param>
            public ConnectProjectAreaCheckStrategy(Dispatcher dispatcher)
                : base(dispatcher)
            {
            }

            /// <summary>
            /// not doing anything here!
            /// </summary>
            /// <param name="item">item to process</param>
            /// <param name="updateParent">whetehr to update the parent or not .. dont care.. set to false</param>
            /// <param name="updateChildren">whetehr to update the children or not .. dont care.. set to false</param>
            /// <param name="isInitialSet">whetehr to update the initial set or not .. dont care.. set to false</param>
            protected override void UpdateGrayState(CheckboxTreeItem item, bool updateParent, bool updateChildren, bool isInitialSet)
            {
                // not doing anything here!
            }
        }
    }
}
