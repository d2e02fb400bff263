/*
 * Builds a checkbox tree of streams that the user can pick as targets. The tree starts from the
 * flow targets of one workspace and loads deeper flow targets only when a node is expanded. A
 * PendingChildrenComputer calls PopulateInBackground to fetch each expanded node's children, which
 * are stream items queried from the repository. Ticking a box copies the tick to every item in the
 * tree with the same workspace item id. EvaluateDialogState then shows an error and disables the
 * action button when nothing is ticked. Selection returns the wrappers of the distinct ticked
 * items.
 */
using com.ibm.team.foundation.ui.dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.ui.resources;

using System.Linq;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.client;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.dialogs
{
	/// <summary>
	/// Interaction logic for LockResourcesDialog.xaml
	/// </summary>
	public partial class LockResourcesDialog : RTCDialog
	{
		private string repositoryUrl;
        private string workspaceId;

        // Children computer for dealing with populating children in the background
        private PendingChildrenComputer pendingChildrenComputer;
        private Uri streamImage;
		private const String ROOT_NODE = "Root";

		/// <summary>
		/// Hidden root passed as the DataContext; the first background computation fills its
		/// children, and streams added through the Add button are parented to it.
		/// </summary>
		private TreeItem rootitem;

        /// <summary>
        /// Stays false until the children computer raises ChildrenAdded, so EvaluateDialogState
        /// keeps the action button disabled while the tree is still loading, even if items are
        /// already ticked.
        /// </summary>
        private bool canEnableActionButton = false;

        /// <summary>
        /// Shown in the top panel whenever no item is ticked; a subclass can override it to change
        /// the wording.
        /// </summary>
        protected virtual string ErrorMessage
        {
            get
            {
                return SCMUILibraryResources.LOCK_TARGET_REQUIRED;
            }
        }

        public LockResourcesDialog(string repositoryUrl, string workspaceId)
        {
            streamImage = SCMImageCollection.GetImageUri("stream_obj.gif");

            InitializeComponent();

            this.repositoryUrl = repositoryUrl;
            this.workspaceId = workspaceId;
            // The computer is given this dialog's Dispatcher, calls PopulateInBackground to fetch
            // a node's children, and raises ChildrenAdded after they are added.
            pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
            pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(PopulateInBackground);
            pendingChildrenComputer.ChildrenAdded += ChildrenAdded;

            // Every TreeViewItem expansion in the dialog bubbles up to this handler, so the
            // computer can load the expanded node's children.
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));

            rootitem = new TreeItem(ROOT_NODE, null, null, null);
            // The placeholder marks the root's children as not yet fetched.
            rootitem.Add(new UnresolvedChildrenPlaceholderItem(rootitem));
            DataContext = rootitem;
            // Starts loading the top level at once instead of waiting for an expansion; the root
            // has a null Handle, so PopulateInBackground takes its root branch for it.
            pendingChildrenComputer.StartPendingChildrenComputation(rootitem, null);

            ButtonPanel.SetActionHandler(this);
        }

        private void ChildrenAdded(object sender, EventArgs e)
        {
            canEnableActionButton = true;
        }

        /// <summary>
        /// Returns new TreeItems for parent, or an empty list when the repository is unknown or not
        /// connected. A parent whose Handle is not a WorkspaceWrapper (the root) gets the stream
        /// flow targets of this dialog's workspace; these are ticked when they are the current or
        /// default outgoing flow. A workspace node gets the stream flow targets of that workspace,
        /// each ticked if an item with the same id is already ticked. Each returned item carries a
        /// placeholder so it can be expanded in turn.
        /// </summary>
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> result = new List<TreeItem>();
                        
            try
            {
                TeamRepositoryClient client = TeamRepositoryClient.DefaultInstance;
                ITeamRepository repo = client.GetTeamRepository(repositoryUrl);

				if ((repo == null) || (repo.State != TeamRepositoryState.Connected))
					// if offline return an empty result
					return result;

				monitor.BeginWork(SCMUILibraryResources.FETCHING, 10);

                ScmClient scm = ScmClient.DefaultInstance;

                WorkspaceWrapper wsWrapper = parent.Handle as WorkspaceWrapper;

                if (wsWrapper == null)
                {
                    // at the root fetch the direct children (incoming flows) of the current workspace
					System.Collections.Generic.IList<com.ibm.team.filesystem.rest.client.core.WorkspaceFlowEntryDTO> flows = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetWorkspaceDetails(
						repo, workspaceId, false /*includeProperties*/, true /*includeFlows*/, new SubProgressMonitor(monitor, 10)).FlowEntries;

					// add incoming flows to the root items
					if (flows != null)
					{
						foreach (com.ibm.team.filesystem.rest.client.core.WorkspaceFlowEntryDTO wsFlow in flows)
						{
							Workspace stream;
							// IsStream fetches each flow target; targets that are not streams, or
							// that are in an unknown repository, are skipped.
							if (IsStream(wsFlow, out stream) && (stream != null))
							{
								// Example: a flow that is the default outgoing flow but not the
								// current one still starts ticked.
								bool isTicked = wsFlow.CurrentOutgoingFlow || wsFlow.DefaultOutgoingFlow;
								WorkspaceWrapper wrapper = new WorkspaceWrapper(wsFlow.RepositoryURL, wsFlow.WorkspaceItemId, stream.Name, stream, null, true);
								TreeItem item = new TreeItem(stream.Name, streamImage, parent, isTicked, wrapper);
								item.Add(new UnresolvedChildrenPlaceholderItem(parent));
								result.Add(item);
							}
						}
					}

                    // select once the streams are populated
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(delegate() {
                        // Queued to the UI thread at background priority rather than run here; it
                        // looks only at the ticked items of this batch, so the error appears if no
                        // flow target started ticked.
                        EvaluateDialogState(GetCheckedItems(result));
                    }));
                }
                else
                {
					// get the workspace from the wrapper or fetch it
					Workspace workspace = wsWrapper.Workspace;
					// Items created in this method already hold their Workspace; GetWorkspace is
					// the fallback that fetches it by item id.
					if (workspace == null)
						workspace = GetWorkspace(wsWrapper);

					if (workspace != null)
					{
						// The tree is read through a blocking Invoke on the dialog's dispatcher,
						// and the ticked list is captured once before the loop.
						IList<TreeItem> checkedItems = Dispatcher.Invoke(new Func<IList<TreeItem>>(GetAllCheckedItems));

                        // if this workspace is associated to a flow fetch those flows
						if ((workspace.Flows != null) && (workspace.Flows.Length > 0))
						{
							System.Collections.Generic.IList<com.ibm.team.filesystem.rest.client.core.WorkspaceFlowEntryDTO> flows = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetWorkspaceDetails(
								wsWrapper.RepositoryURL, wsWrapper.ItemId,
								false /*includeProperties*/, true /*includeFlows*/, new SubProgressMonitor(monitor, 10)).FlowEntries;

							foreach (com.ibm.team.filesystem.rest.client.core.WorkspaceFlowEntryDTO wsFlow in flows)
							{
								string wsItemId = wsFlow.WorkspaceItemId;

								ITeamRepository sourceRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wsFlow.RepositoryURL);
                                if (sourceRepo != null)
                                {
                                    RepositoryConnectionUtils.ValidateRepositoryConnection(this, sourceRepo.ConnectionInfo.RepositoryURI);
                                    WorkspaceDTO wsDTO = scm.GetWorkspace(sourceRepo, wsItemId, new SubProgressMonitor(monitor, 10));

                                    Workspace target = wsDTO.Workspace;
                                    if (target.Stream)
                                    {
                                        string targetName = target.Name;
                                        
                                        // Example: a stream that is both the default and the
                                        // current deliver flow gets both suffixes in its label,
                                        // with the default suffix first.
                                        if (target.ItemId == workspace.CurrentFlows.DefaultDeliverFlow)
                                        {
                                            targetName += SCMUILibraryResources.DEFAULT_FLOW;
                                        }
                                        if (target.ItemId == workspace.CurrentFlows.CurrentDeliverFlow)
                                        {
                                            targetName += SCMUILibraryResources.CURRENT_FLOW;
                                        }

                                        // The wrapper keeps the plain stream name, while the label
                                        // shown in the tree may carry the flow suffixes.
                                        WorkspaceWrapper wrapper = new WorkspaceWrapper(wsFlow.RepositoryURL, wsItemId, target.Name, target, null, true);
                                        TreeItem item = new TreeItem(targetName, streamImage, parent, wrapper);
                                        // Keeps a stream reached by two paths in the same state:
                                        // it starts ticked if any item with its item id was
                                        // already ticked.
                                        item.IsTicked = ListContains(checkedItems, item);  
                                        item.Add(new UnresolvedChildrenPlaceholderItem(parent));
                                        result.Add(item);
                                    }
                                }
							}
						}
					}
                }

                return result;
            }
            finally
            {
                // Runs on every exit from the try block, including the offline return that happens
                // before BeginWork.
                monitor.Done();
            }
        }

		/// <summary>
		/// Looks up the repository by URL and fetches the workspace without progress reporting;
		/// returns null when the repository is unknown or the fetch returns no DTO.
		/// </summary>
		private Workspace GetWorkspace(WorkspaceWrapper wrapper)
		{
			ITeamRepository sourceRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
			if (sourceRepo != null)
			{
				RepositoryConnectionUtils.ValidateRepositoryConnection(this, sourceRepo.ConnectionInfo.RepositoryURI);
				WorkspaceDTO wsDTO = ScmClient.DefaultInstance.GetWorkspace(sourceRepo, wrapper.ItemId, new NullProgressMonitor());
				if (wsDTO != null)
					return wsDTO.Workspace;
			}
			return null;
		}

		/// <summary>
		/// Resolves the flow target's repository by id and fetches its workspace. Returns true with
		/// that workspace only when it is a stream. In every other case, including a null entry,
		/// workspace stays null and the method returns false.
		/// </summary>
		private bool IsStream(com.ibm.team.filesystem.rest.client.core.WorkspaceFlowEntryDTO wsFlowTarget, out Workspace workspace)
		{
			workspace = null;
			if (wsFlowTarget != null)
			{
				ITeamRepository sourceRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(wsFlowTarget.RepositoryId);
				if (sourceRepo != null)
				{
                    RepositoryConnectionUtils.ValidateRepositoryConnection(this, sourceRepo.ConnectionInfo.RepositoryURI);
                    WorkspaceDTO wsDTO = ScmClient.DefaultInstance.GetWorkspace(sourceRepo, wsFlowTarget.WorkspaceItemId, new NullProgressMonitor());
					if ((wsDTO != null) && (wsDTO.Workspace != null))
					{
						if (wsDTO.Workspace.Stream)
						{
							workspace = wsDTO.Workspace;
							return true;
						}
					}
				}
			}
			return false;
		}

		private void TreeView_Selected(object sender, RoutedEventArgs e)
		{
			TreeViewItem item = (TreeViewItem)e.OriginalSource;

			ItemsControl parent = ItemsControl.ItemsControlFromItemContainer(item);
			// Only top-level items can be removed: an item qualifies when the TreeView itself owns
			// its container, so selecting a nested item disables Remove.
			RemoveButton.IsEnabled = (parent is TreeView);
		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			CheckBox sendingCheckBox = sender as CheckBox;
			TreeItem sendingTreeItem = sendingCheckBox.DataContext as TreeItem;

			// Copies the clicked item's new tick state to every item with the same workspace item
			// id before the dialog state is re-evaluated.
			CheckAllMatchingItems(sendingTreeItem);
			EvaluateDialogState();
		}

		private void RemoveButton_Click(object sender, RoutedEventArgs e)
		{
			ICollection col = (ICollection)StreamTree.ItemsSource;
			IList lst = (IList)col;

			// Removal acts on the root list only, matching the rule that Remove is enabled just
			// for top-level items.
			lst.Remove(StreamTree.SelectedItem);

			EvaluateDialogState();

			if (lst.Count <= 0)
				RemoveButton.IsEnabled = false;
		}

		/// <summary>
		/// Lets the user pick a stream or workspace in any repository. The pick is added as a
		/// ticked top-level item, or an existing top-level item with the same id is ticked instead.
		/// </summary>
		private void AddButton_Click(object sender, RoutedEventArgs e)
		{
			StreamPickerDialog dlg = new StreamPickerDialog(repositoryUrl, true /* showRepositorySel */);

			WPFUtil.ShowModalDialog(dlg);

			if (dlg.DialogResult == true)
			{
                WorkspaceWrapper selectedWorkspace = null;
			    
				BasicWorkspaceDetails workspace = dlg.Selection;

                try
                {
                    string modifiableSubscriptionId = workspace.ItemId;
                    TeamRepositoryClient client = TeamRepositoryClient.DefaultInstance;
                    ITeamRepository repository = client.GetTeamRepository(workspace.repositoryUrl);
                    // When the chosen repository is unknown or offline, nothing is added and the
                    // dialog state is not re-evaluated.
                    if ((repository == null) || (repository.State != TeamRepositoryState.Connected))
                        // if offline return null
                        return;

                    IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, SCMUILibraryResources.FETCHING_WORKSPACES_MESSAGE);
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(viewer);
                    // selectedWorkspace is read right after Run, so the run is made blocking.
                    runner.IsBlocking = true;
                    runner.Run((nullObj, monitor) =>
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES_TITLE, 10);
                        try
                        {
                            monitor.Worked(1);
                            ScmClient scm = ScmClient.DefaultInstance;
                            WorkspaceDTO wsDTO = scm.GetWorkspace(repository, modifiableSubscriptionId, new SubProgressMonitor(monitor, 8));
                            selectedWorkspace = new WorkspaceWrapper(workspace.repositoryUrl, modifiableSubscriptionId, wsDTO.Workspace.Name, wsDTO.Workspace, null, true);

                            return null;
                        }
                        finally
                        {
                            monitor.Worked(1);
                            monitor.Done();
                        }
                    },
                    null,
                    null);
                }
                catch (Exception e2)
                {
                    // A failed fetch is only traced; the tree and the dialog state are left as
                    // they were.
                    RTCTrace.Msg(TraceLevel.Warning, "Could not find selected workspace " + e2);
                    return;
                }
                
                if (selectedWorkspace != null)
                {
                    // Created ticked so that CheckAllMatchingItems below ticks every copy of this
                    // stream already in the tree.
                    TreeItem newItem = new TreeItem(workspace.Name, streamImage, rootitem, true, selectedWorkspace);

                    IList<TreeItem> rootItems = StreamTree.ItemsSource as IList<TreeItem>;

                    TreeItem origStreamItem;
                    // Only top-level items are searched for a duplicate, so a match nested deeper
                    // in the tree still leads to a new top-level item.
                    if (ListContains(rootItems, newItem, out origStreamItem))
                    {
                        // An existing unticked item is ticked and the tick is spread to its
                        // matches; an item that is already ticked needs no change.
                        if (origStreamItem.IsTicked == false)
                        {
                            origStreamItem.IsTicked = true;
                            CheckAllMatchingItems(origStreamItem);
                        }
                    }
                    else
                    {
                        newItem.Add(new UnresolvedChildrenPlaceholderItem(rootitem));
                        rootItems.Add(newItem);
                        CheckAllMatchingItems(newItem);
                    }
                }
                EvaluateDialogState();
			}
		}


		private IList<TreeItem> GetAllCheckedItems()
		{
			IList<TreeItem> items = StreamTree.ItemsSource as IList<TreeItem>;
			return GetCheckedItems(items);
		}

		/// <summary>
		/// Depth-first walk that collects each ticked item once per workspace item id; a later item
		/// whose id is already collected is dropped. Example: stream S ticked at the top level and
		/// also under a workspace node gives one entry.
		/// </summary>
		private IList<TreeItem> GetCheckedItems(IList<TreeItem> treeitems)
		{
			IList<TreeItem> selItems = new List<TreeItem>();
			foreach (TreeItem item in treeitems)
			{
				if (item.IsTicked == true)
				{
					if (ListContains(selItems, item) == false)
					{
						selItems.Add(item);
					}
				}
				ListAddRange(selItems, GetCheckedItems(item.SubItems));
			}
			return selItems;
		}

		/** Select all matching items in tree */
		private void CheckAllMatchingItems(TreeItem checkeditem)
		{
			IList<TreeItem> items = StreamTree.ItemsSource as IList<TreeItem>;
			CheckMatchingItems(items, checkeditem);
		}

		/** Select all matching items in tree */
		private void CheckMatchingItems(IList<TreeItem> treeitems, TreeItem checkeditem)
		{
			foreach (TreeItem item in treeitems)
			{
				if (ItemEquals(item, checkeditem))
				{
					item.IsTicked = checkeditem.IsTicked;
				}
				CheckMatchingItems(item.SubItems, checkeditem);
			}
		}

		/// <summary>
		/// Items match only when both have a non-null workspace item id and the ids are equal; an
		/// item without an id never matches, not even itself.
		/// </summary>
		private bool ItemEquals(TreeItem treeitem, TreeItem matchitem)
		{
			string thisitemid = getWorkspaceItemId(treeitem);
			if (thisitemid == null)
			{
				return false;
			}
			string matchitemid = getWorkspaceItemId(matchitem);
			if (matchitemid == null)
			{
				return false;
			}
			return thisitemid == matchitemid;
		}

		/// <summary>
		/// Reads the id from a Handle that is a Workspace or a WorkspaceWrapper; any other handle,
		/// or none, gives null.
		/// </summary>
		private string getWorkspaceItemId(TreeItem treeitem)
		{
			string res = null;
			if (treeitem != null && treeitem.Handle != null)
			{
				if (treeitem.Handle is Workspace)
				{
					res = ((Workspace)treeitem.Handle).ItemId;
				}
				else if (treeitem.Handle is WorkspaceWrapper)
				{
					res = ((WorkspaceWrapper)treeitem.Handle).ItemId;
				}
			}
			return res;
		}

		private bool ListContains(IList<TreeItem> treeitems, TreeItem matchitem)
		{
			TreeItem origitem;
			return ListContains(treeitems, matchitem, out origitem);
		}

		/// <summary>
		/// Linear search that returns the first item with the same workspace item id, or returns
		/// false with origitem set to null.
		/// </summary>
		private bool ListContains(IList<TreeItem> treeitems, TreeItem matchitem, out TreeItem origitem)
		{
			origitem = null;
			foreach (TreeItem treeitem in treeitems)
			{
				if (ItemEquals(treeitem, matchitem))
				{
					origitem = treeitem;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Appends only items whose id is not already in the target list, which keeps the
		/// one-entry-per-id rule that GetCheckedItems relies on.
		/// </summary>
		private void ListAddRange(IList<TreeItem> treeitems, IList<TreeItem> appenditems)
		{
            foreach (TreeItem item in appenditems)
            {
				if (ListContains(treeitems, item) == false)
				{
					treeitems.Add(item);
				}
			}
		}

		/// <summary>
		/// Nothing ticked shows the error and disables the action button; the button also stays
		/// disabled until children have been added once, whatever is ticked.
		/// </summary>
		private void EvaluateDialogState(IList<TreeItem> checkeditems)
		{
			if (checkeditems.Count > 0)
			{
				TopPanel.ClearError();
			}
			else
			{
                TopPanel.OnError(ErrorMessage);
            }

            if (!canEnableActionButton)
            {
                ButtonPanel.EnableActionButton = false;
            }
            else
            {
                ButtonPanel.EnableActionButton = (checkeditems.Count > 0);
            }
        }

		private void EvaluateDialogState()
		{
			EvaluateDialogState(GetAllCheckedItems());
		}

		/// <summary>
		/// Maps each distinct ticked item to its WorkspaceWrapper; an entry is null when that
		/// item's Handle is not a WorkspaceWrapper.
		/// </summary>
		public WorkspaceWrapper[] Selection
		{
			get
			{
				IList<TreeItem> items = GetAllCheckedItems();

				int size = items.Count;
                WorkspaceWrapper[] handles = new WorkspaceWrapper[size];
				for (int i = 0; i < size; i++)
				{
                    handles[i] = items[i].Handle as WorkspaceWrapper;
				}

				return handles;
			}
		}
	}
}
