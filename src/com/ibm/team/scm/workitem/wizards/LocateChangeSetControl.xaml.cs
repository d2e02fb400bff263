using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.workitems.hierarchy;
using com.ibm.team.filesystem.workitems.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using ChangeSetDTO = com.ibm.team.scm.common.@internal.rest.dto.ChangeSetDTO;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.workitem.locatechangeset;
using com.ibm.team.scm.workitem.operations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui;
using com.ibm.team.workitem.ui.dialogs.workitemselection;

namespace com.ibm.team.scm.workitem.wizards
{
  /// <summary>
  /// Interaction logic for LocateChangeSetControl.xaml
  /// </summary>
  public partial class LocateChangeSetControl : UserControl
  {
    #region Class Members
    //local variables
    private readonly List <string> inaccessibleTargetIdsList;
    /// <summary>
    /// Ids that a permission denial has already triggered a retry for. A workspace or stream id on
    /// this list is dropped from later requests, while inaccessibleTargetIdsList above holds the
    /// ids used to mark labels and disable the details button. Removing a target clears its id from
    /// both lists.
    /// </summary>
    private readonly List<string> ongoingInaccessibleItemIdList;
    /// <summary>
    /// Work item ids currently shown as tree roots. Every path that adds roots checks this list
    /// first so the same work item is not added twice, and removing a root deletes its id so it can
    /// be added again. Roots built for change sets without a work item are not tracked here.
    /// </summary>
    private readonly List <string> currentRootWorkItemsDisplayed;
    /// <summary>
    /// The search targets in the order they were added. Every add path refuses an entry whose
    /// ItemId is already present, and this same list object is handed to each search, so the result
    /// rows follow its contents.
    /// </summary>
    private readonly List<TargetInputDetails> currentTargetsDisplayed;

    /// <summary>
    /// The ticked change sets captured when the most recent search was started. The result view
    /// receives this list, so it reflects the last search request rather than any later ticking.
    /// </summary>
    private List<ChangeSetDTO> currentCheckedChangeSets;
    /// <summary>
    /// The tree node whose checkbox event began the current tick cascade, or null between user
    /// clicks. It is set by shouldSkipResultFetch and cleared by the checked and unchecked handlers
    /// after they start a search.
    /// </summary>
    private static TreeItem startingNode;

    /// <summary>
    /// Repository used to seed the workspace and stream picker dialogs. It starts as the cached
    /// default and is replaced when a workspace or stream from another repository is added as a
    /// target.
    /// </summary>
    private ITeamRepository repository;
    /// <summary>
    /// Root work item rows bound to the source tree. Change set rows and child work item rows hang
    /// below these roots, and every count and ticked-change-set walk starts from this collection.
    /// </summary>
    private ObservableCollection<SourceWorkItemTreeItem> SearchSourceDataContext;
    /// <summary>
    /// Result rows bound to the target list. A successful search clears and refills it, and
    /// removing a target deletes its row directly before the next search runs.
    /// </summary>
    private ObservableCollection<TargetListViewItem> TargetResultDataContext;
    /// <summary>
    /// Wrappers for the context menu, rebuilt by GetWrappers each time the menu opens and also
    /// appended to by the snapshot callback.
    /// </summary>
    private List<com.ibm.team.foundation.core.wrappers.Wrapper> wrappers; 
    #endregion

    #region Constructors
    /// <summary>
    /// The repository argument is not used here. The default repository comes from SyncCache, and
    /// adding a target from another repository can replace it.
    /// </summary>
    private LocateChangeSetControl(ITeamRepository repo)
    {
      // InitializeComponent creates the named XAML elements, so it has to run before any line
      // below touches the tree view, list box, labels or buttons.
      InitializeComponent();

      //local lists
      currentRootWorkItemsDisplayed = new List<string>();
      // Starts empty. Each public constructor fills it through AddToTargetListView or the source
      // fetch paths.
      currentTargetsDisplayed = new List<TargetInputDetails>();

      //Source
      SearchSourceDataContext = new ObservableCollection<SourceWorkItemTreeItem>();
      // Both collections are created before they are bound, so later Add and Clear calls update
      // the bound views directly.
      TargetResultDataContext = new ObservableCollection<TargetListViewItem>();
      // Holds the result of the most recent GetCheckChangeSets call, so it is empty until the
      // first search is started.
      currentCheckedChangeSets = new List<ChangeSetDTO>();
      // The tree view and the list box each take one collection as their DataContext, and the XAML
      // binds their items to it.
      SourceDisplayTreeView.DataContext = SearchSourceDataContext;
      TargetDisplayListBox.DataContext = TargetResultDataContext;

      // Created empty here and kept for the control's lifetime. Entries are added only by the
      // permission-denied branch of the search completion and removed only by the target remove
      // button.
      inaccessibleTargetIdsList = new List<string>();
      ongoingInaccessibleItemIdList = new List<string>();

      //SetHeaders
      SetHeaders();
      // Shows zero change sets and zero work items until a source fetch completes and recounts the
      // tree.
      SetSourceMsg(0, 0);
      // Shows zero targets until the first search completes and SetTargetMsg recounts the rows.
      SetTargetMsg(0);

      //By default RemoveWorkItemButton needs to disbaled.
      RemoveWorkItemButton.IsEnabled = false;

      ////Get RTC Repository
      this.repository = SyncCache.Instance.Get_LCSDefaultRepository();
    }

    /// <summary>
    /// Parameterless form that starts with no sources and no targets. The repository comes from the
    /// cached default.
    /// </summary>
    public LocateChangeSetControl()
      : this(null)
    { }

    /// <summary>
    /// The work item change set fetch runs in the background, so the tree is still empty when this
    /// constructor returns and fills when the operation completes, which then starts a search.
    /// </summary>
    public LocateChangeSetControl(ITeamRepository repo, List<WorkItemWrapper> workItemIds)
      :this(repo)
    {
      //Get Changesets associated with workItemIds and if there is anychange sets, build tree
      GetChangeSetsForWorkItemsAndDisplay(workItemIds);
    }

    /// <summary>
    /// Dropped change sets are looked up in the background. Their work items become roots in which
    /// only the given change sets start ticked, and change sets without a work item get a separate
    /// root.
    /// </summary>
    public LocateChangeSetControl(ITeamRepository repo, List<ChangeSetData> changeSetWrappers)
      : this(repo)
    {
      //Get WorkItems associated with ChangeSets and if there is any work items, build tree
      GetWorkItemsForChangesetAndDisplay(changeSetWrappers);
    }

    public LocateChangeSetControl(ITeamRepository repo, List<WorkspaceWrapper> workspaceWrappers)
      : this(repo)
    {
      // A null list adds no targets, but the search below still runs with whatever the list holds,
      // which here is nothing.
      if (workspaceWrappers != null)
      {
        foreach (WorkspaceWrapper item in workspaceWrappers)
        {
          // Each constructor that takes targets starts a search once all targets are added.
          // AddToTargetListView also searches after each target.
          AddToTargetListView(new BasicWorkspaceDetails(item.ItemId, item.RepositoryURL, item.Name, item.IsStream, null));
        }
      }
      // Runs one more search with the full target list after every workspace has been added
      // individually.
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }

    public LocateChangeSetControl(ITeamRepository repo, List<BaselineWrapper> baselineWrappers)
      : this(repo)
    {
      // A null list skips the adds, and the search below then runs over an empty target list.
      if (baselineWrappers != null)
      {
        foreach (BaselineWrapper item in baselineWrappers)
        {
          // Each baseline is added on its own, and every add starts its own search before the
          // final one below.
          AddToTargetListView(item);
        }
      }
      // Final search over all added baselines.
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }

    public LocateChangeSetControl(ITeamRepository repo, List<SnapshotWrapper> snapshotWrappers)
      :this(repo)
    {
      // A null snapshot list skips the loop, and the search below still runs.
      if(snapshotWrappers!=null)
      {
        foreach (SnapshotWrapper item in snapshotWrappers)
        {
          // Snapshot targets do not switch the default repository, unlike workspace targets.
          AddToTargetListView(item);
        }
      }
      // Final search once every snapshot is in the target list.
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }
    #endregion

    #region  Label Update methods
    /// <summary>
    /// Variant that also reports the number of distinct components. SetSourceMsg() uses it only
    /// when more than one component is involved.
    /// </summary>
    private void SetSourceMsg(int numCS, int numWI, int numComp)
    {
      SetSourceMsg(string.Format(FilesystemClientResourceUtil.LCS_Source_Msg_with_comp, numCS, numWI, numComp));
    }

    private void SetSourceMsg(int numCS, int numWI)
    {
      // Formats the message with change set count first and work item count second, matching the
      // order SetSourceMsg() passes them.
      SetSourceMsg(string.Format(FilesystemClientResourceUtil.LCS_source_msg, numCS, numWI));
    }

    private void SetSourceMsg(string msg)
    {
      // Every source message ends here, including the in-progress text shown while a fetch runs.
      sourceProgressTxtBlock.Text = msg;
    }

    private void SetTargetMsg()
    {
      // Uses the current row count, so it reports rows shown rather than targets in
      // currentTargetsDisplayed. A null collection counts as zero.
      SetTargetMsg(TargetResultDataContext != null ? TargetResultDataContext.Count : 0);
    }

    private void SetTargetMsg(int numTargets)
    {
      // The in-progress text goes through the string overload below, and counts go through this
      // one.
      SetTargetMsg(string.Format(FilesystemClientResourceUtil.LCS_target_msg, numTargets));
    }

    private void SetTargetMsg(string msg)
    {
      targetProgressTxtBlock.Text = msg;
    }

    /// <summary>
    /// Recounts from the tree each time it is called. For example, two fully ticked roots that each
    /// hold two ticked change sets in one component give two work items and four change sets, and
    /// with one component the two-number message is shown.
    /// </summary>
    private void SetSourceMsg()
    {
      int numWorkItems = 0;
      int numCS = 0;
      List<String> componentList = new List<string>(1);
      foreach (TreeItem root in SearchSourceDataContext)
      {
        // Each root is walked recursively, so nested child work items and their change sets are
        // counted as well.
        GetSelectedCountInSource(root, ref numWorkItems, ref numCS, componentList);
      }
      // The component count is shown only when the ticked change sets span more than one
      // component.
      if (componentList.Count > 1)
      {
        SetSourceMsg(numCS, numWorkItems, componentList.Count);
      }
      else
      {
        SetSourceMsg(numCS, numWorkItems);
      }
    }

    /// <summary>
    /// Walks one subtree depth first. A node ticked true counts as a work item or a change set by
    /// its type, components are collected only from ticked change set rows, and every child is
    /// visited whatever the parent's state. For example, a root that is indeterminate because one
    /// of its two change sets is ticked adds one work item and one change set.
    /// </summary>
    private void GetSelectedCountInSource(TreeItem root, ref int nWI, ref int nCS, List<String> componentList)
    {
      if (root != null)
      {
        if (root.IsTicked == true)
        {
          if (root is SourceWorkItemTreeItem)
          {
            nWI++;
          }
          else if (root is SourceChangesetTreeItem)
          {
            // Component ids are gathered in a list so each component is counted once, while nCS
            // counts rows, so a change set shown under two work items is counted twice.
            ChangeSetDTO changeset = root.Handle as ChangeSetDTO;
            if (changeset != null && changeset.Component != null && !componentList.Contains(changeset.Component.ItemId))
            {
              componentList.Add(changeset.Component.ItemId);
            }
            nCS++;
          }
        }
        //in case of Show child workitem and having parent with only child selected
        else if (root is SourceWorkItemTreeItem)
        {
          // A parent that is not ticked itself still counts as a work item when any descendant is
          // ticked, for example when only a child work item is chosen.
          if (IsAnyChildTicked(root))
          {
            nWI++; 
          }
        }

        // The recursion runs for ticked and unticked nodes alike, so ticked descendants below an
        // unticked work item are still found.
        foreach (TreeItem child in root)
        {
          GetSelectedCountInSource(child, ref nWI, ref nCS, componentList);
        }
      }
    }

    /// <summary>
    /// Returns true when any descendant at any depth is ticked true. Direct children are checked
    /// first, and only then is each child searched recursively. A node without children returns
    /// false.
    /// </summary>
    private bool IsAnyChildTicked(TreeItem root)
    {
      foreach (TreeItem child in root)
      {
        if (child.IsTicked == true)
        {
          return true;
        }
      }
      foreach (TreeItem child in root)
      {
        // Indeterminate children are not true, so the search goes on into their own children to
        // find the ticked row that made them indeterminate.
        if (IsAnyChildTicked(child))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Fills every label, button, column header and menu text from resource strings. It is called
    /// once from the constructor and not again.
    /// </summary>
    private void SetHeaders()
    {
      //Setting Labels
      SourceDisplayTitle.Content = FilesystemClientResourceUtil.LocateChangesetEditorSourceLabel;
      SourceDisplayLabel.Content = FilesystemClientResourceUtil.LocateChangesetEditorSourceMessage;
      ResultAreaTitle.Content = FilesystemClientResourceUtil.LocateChangesetEditorTargetLabel;
      ResultArealabel.Content = FilesystemClientResourceUtil.LocateChangesetEditorTargetMessage;
      AddWorkItemButton.Content = LCSMessages.LocateChangesetEditorButtonAddWorkItem;
      RemoveWorkItemButton.Content = WorkItemUIResourceUtil.LocateChangesetEditorButtonRemove;
      AddStreamButton.Content = FilesystemClientResourceUtil.LocateChangesetEditorButtonAddStream;
      AddRepositoryWorkspaceButton.Content = FilesystemClientResourceUtil.LocateChangesetEditorButtonAddWorkspace;
      AddSnapshotButton.Content = FilesystemUIResourceUtil.AddSnapshots;
      TargetRemoveButton.Content = WorkItemUIResourceUtil.LocateChangesetEditorButtonRemove;
      SourceShowChildCheckBox.Content = LCSMessages.LocateChangesetEditorShowChildWorkItems;
      ShowResultDetails.Content = FilesystemClientResourceUtil.LocateChangesetEditorShowResultView;
      TargetColumn.Header = LCSMessages.TargetColumnHeader;
      ResultColumn.Header = LCSMessages.ResultColumnHeader;
      IncludedDirectly.Header = LCSMessages.IncludedDirectlyColumnHeader;
      IncludedViaPorting.Header = LCSMessages.IncludedIndirectlyColumnHeader;
      AddWorkspacesMenu.Header = LCSMessages.AddWorkspacesToSearch;
      AddStreamsMenu.Header = LCSMessages.AddStreamsToSearch;
      AddSearchTargetsMenu.ToolTip = LCSMessages.AddSearchTargetsToolTip;
    }
    #endregion

    #region Add/Remove Items to ResultBox
    /// <summary>
    /// Adds a single workspace or stream target unless one with the same ItemId is already listed,
    /// then starts a search. The search also runs when the target was a duplicate, so adding an
    /// existing target refreshes the results.
    /// </summary>
    private void AddToTargetListView(BasicWorkspaceDetails basicWorkspaceDetails)
    {
      TargetInputDetails targetItem = new TargetInputDetails(basicWorkspaceDetails);
      // Duplicates are found by ItemId alone, so the same id from a different repository URL is
      // also treated as already present.
      if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
      {
        currentTargetsDisplayed.Add(targetItem);
        // Adding a workspace or stream from another repository makes that repository the default
        // for later picker dialogs.
        if (repository == null || repository.ConnectionInfo.RepositoryURI != targetItem.RepositoryUrl)
        {
          // The cache is told the new default first, and the field is then read back from the
          // cache so both hold the same repository object.
          SyncCache.Instance.Set_LCSDefaultRepository(targetItem.RepositoryUrl);
          this.repository = SyncCache.Instance.CurrentSyncCache.LCS_DefaultRepository;
        }
      }
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }

    /// <summary>
    /// Batch form used by the picker dialogs and the pending-changes menu. All new targets are
    /// added first and one search runs at the end, instead of one per target.
    /// </summary>
    private void AddToTargetListView(List<BasicWorkspaceDetails> basicWorkspaceDetails)
    {
      foreach (BasicWorkspaceDetails item in basicWorkspaceDetails)
      {
        TargetInputDetails targetItem = new TargetInputDetails(item);
        if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
        {
          currentTargetsDisplayed.Add(targetItem);
          // The repository check runs for each new target, so after the loop the default
          // repository is that of the last new target whose repository differed.
          if (repository == null || repository.ConnectionInfo.RepositoryURI != targetItem.RepositoryUrl)
          {
            SyncCache.Instance.Set_LCSDefaultRepository(targetItem.RepositoryUrl);
            this.repository = SyncCache.Instance.CurrentSyncCache.LCS_DefaultRepository;
          }
        }
      }
      // One search after the whole batch. It also runs when every entry was a duplicate.
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }

    /// <summary>
    /// Adds snapshots chosen in the snapshot wizard. Snapshot targets do not change the default
    /// repository.
    /// </summary>
    private void AddToTargetListView(List<SnapshotListDialogData> basicWorkspaceDetails)
    {
      foreach (SnapshotListDialogData item in basicWorkspaceDetails)
      {
        TargetInputDetails targetItem = new TargetInputDetails(item);
        if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
        {
          currentTargetsDisplayed.Add(targetItem);
        }
      }
      // The search runs even if the wizard returned only duplicates.
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }

    /// <summary>
    /// Adds a list of baselines with the same ItemId check, then runs one search.
    /// </summary>
    private void AddToTargetListView(List<BaselineWrapper> baselineDetails)
    {
      foreach (BaselineWrapper item in baselineDetails)
      {
        TargetInputDetails targetItem = new TargetInputDetails(item);
        if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
        {
          currentTargetsDisplayed.Add(targetItem);
        }
      }
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }

    /// <summary>
    /// Single-baseline form used by the constructor loop and baseline drops. It searches after the
    /// add.
    /// </summary>
    private void AddToTargetListView(BaselineWrapper baselineDetail)
    {
      TargetInputDetails targetItem = new TargetInputDetails(baselineDetail);
      if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
      {
        currentTargetsDisplayed.Add(targetItem);
      }
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }

    /// <summary>
    /// Single-snapshot form used by the constructor loop. It searches after the add.
    /// </summary>
    private void AddToTargetListView(SnapshotWrapper snapshotWrapper)
    {
      TargetInputDetails targetItem = new TargetInputDetails(snapshotWrapper);
      if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
      {
        currentTargetsDisplayed.Add(targetItem);
      }
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }

    /// <summary>
    /// Returns the distinct ticked change sets across all roots in the order first met. Each root
    /// is walked regardless of its own state, and only the tick on each change set row decides
    /// inclusion. An empty tree gives an empty list.
    /// </summary>
    private List<ChangeSetDTO> GetCheckChangeSets()
    {
      // A copy of the roots, so the walk does not depend on the bound collection while it runs.
      List<SourceWorkItemTreeItem> rootItems = SearchSourceDataContext.ToList();
      List<ChangeSetDTO> changesetList = new List<ChangeSetDTO>();
      if (rootItems.Count <= 0)
        return changesetList;
      foreach (SourceWorkItemTreeItem root in rootItems)
      {
        GetChangeSetsinTreeItem(root, changesetList);
      }
      return changesetList;
    }

    /// <summary>
    /// Appends the ticked change sets under one work item to changesetList and returns that same
    /// list. Change set rows are read from this node's SubItems, and child work items are walked
    /// recursively. A null node or a node without sub items adds nothing.
    /// </summary>
    private List<ChangeSetDTO> GetChangeSetsinTreeItem(SourceWorkItemTreeItem treeItem, List<ChangeSetDTO> changesetList)
    {
      if (treeItem == null)
        return changesetList;
      // SubItems holds change set rows and, when child work items are shown, nested work item
      // rows, in the order they were added.
      IList<TreeItem> subitems = treeItem.SubItems;
      if (subitems != null && subitems.Count > 0)
      {
        foreach (TreeItem item in subitems)
        {
          if (item is SourceChangesetTreeItem)
          {
            if (item.IsTicked == true)
            {
              ChangeSetDTO cs = item.Handle as ChangeSetDTO;
              // A change set linked to several work items is counted once.
              if (cs != null && !changesetList.Exists(matchItem => matchItem.ItemId == cs.ItemId))
              {
                changesetList.Add(cs);
              }
            }
          }
          else if (item is SourceWorkItemTreeItem)
          {
            // Child work items are searched unless they are fully unticked. An indeterminate child
            // still gives its ticked change sets.
            if (item.IsTicked != false)
            {
              GetChangeSetsinTreeItem(item as SourceWorkItemTreeItem, changesetList);
            }
          }
        }
      }
      return changesetList;
    }

    /// <summary>
    /// Appends one row per change set of the node to rootItem and returns the same rootItem.
    /// Existing rows are kept, so calling it twice for one node shows each change set twice. A null
    /// node, null root or empty change set array leaves the root unchanged.
    /// </summary>
    private static SourceWorkItemTreeItem InsertChangeSetsForNode(SourceWorkItemTreeItem rootItem, WorkItemHierarchyNodeDTO nodeDto)
    {
      if (nodeDto == null || rootItem == null)
      {
        return rootItem;
      }

      ChangeSetDTO[] changeSets = nodeDto.ChangeSets;
      if (changeSets == null || changeSets.Length == 0)
      {
        return rootItem;
      }
      if (changeSets.Length != 0)
      {
        foreach (ChangeSetDTO changeSetDto in changeSets)
        {
          // The change set's last change time is turned into a display label before being placed
          // in the row text.
          string date = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
          // The row text is built from the component name, the author's full name, the comment and
          // the date label, in that order of format arguments.
          string itemText = string.Format(FilesystemUIResourceUtil.ChangesetsFormat,
              changeSetDto.Component.Name,
              changeSetDto.Author.FullName,
              changeSetDto.Comment,
              date);
          // New change set rows take their parent's tick only when the parent is fully ticked. An
          // indeterminate parent gives unticked rows.
          rootItem.Add(new SourceChangesetTreeItem(itemText, FilesystemImageCollection.GetImageUri(@"images\compchange.gif"), rootItem, rootItem.IsTicked == true ? true : false, changeSetDto));
        }
      }
      return rootItem;
    }

    /// <summary>
    /// Same as the overload above, except that the tick of each new row depends on whether its item
    /// id appears among the dropped change sets rather than on the parent's tick.
    /// </summary>
    private static SourceWorkItemTreeItem InsertChangeSetsForNode(SourceWorkItemTreeItem rootItem, WorkItemHierarchyNodeDTO nodeDto, List<ChangeSetData> changeSetDatas)
    {
      if (nodeDto == null || rootItem == null)
      {
        return rootItem;
      }

      ChangeSetDTO[] changeSets = nodeDto.ChangeSets;
      if (changeSets == null || changeSets.Length == 0)
      {
        return rootItem;
      }
      if (changeSets.Length != 0)
      {
        foreach (ChangeSetDTO changeSetDto in changeSets)
        {
          string date = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
          // Same row text as the other overload: component, author, comment, then date label.
          string itemText = string.Format(FilesystemUIResourceUtil.ChangesetsFormat,
              changeSetDto.Component.Name,
              changeSetDto.Author.FullName,
              changeSetDto.Comment,
              date);
          // A change set is ticked only if it was one of the dropped change sets. Other change
          // sets of the same work item appear unticked.
          rootItem.Add(new SourceChangesetTreeItem(itemText, FilesystemImageCollection.GetImageUri(@"images\compchange.gif"), rootItem, changeSetDatas.Exists(matchItem => matchItem.ChangeSetItemID == changeSetDto.ItemId), changeSetDto));
        }
      }
      return rootItem;
    }

    /// <summary>
    /// Builds child work item rows under rootItem from the node's Children, recursively. Each child
    /// row gets its own change set rows and its own children before it is attached, and every row's
    /// data carries the repository URL passed in. A null node or root, or a node without children,
    /// returns rootItem unchanged.
    /// </summary>
    private static SourceWorkItemTreeItem InsertWorkItemsForNode(SourceWorkItemTreeItem rootItem,string repo, WorkItemHierarchyNodeDTO nodeDto)
    {
      if (nodeDto == null || rootItem == null)
      {
        return rootItem;
      }

      WorkItemHierarchyDTO[] children = nodeDto.Children;
      if (children == null || children.Length == 0)
      {
        return rootItem;
      }
      foreach (WorkItemHierarchyDTO childNodeDto in children)
      {
        // Only handle WorkItemNodes at this time
        if (childNodeDto is WorkItemHierarchyNodeDTO)
        {
          // The data object copies the DTO's change sets, work item and children, and it becomes
          // the row's Handle, which later walks and removals read.
          WorkItemHierarchyNodeData nodeData = new WorkItemHierarchyNodeData
          {
            ChangeSets = childNodeDto.ChangeSets,
            WorkItem = ((WorkItemHierarchyNodeDTO)childNodeDto).WorkItem,
            Children = childNodeDto.Children,
            RepositoryUrl = repo
          };
          // A child row starts ticked only when its parent is fully ticked. An indeterminate or
          // unticked parent gives an unticked child.
          SourceWorkItemTreeItem workitemNodeDto = new SourceWorkItemTreeItem(string.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, ((WorkItemHierarchyNodeDTO)childNodeDto).WorkItem.Id, ((WorkItemHierarchyNodeDTO)childNodeDto).WorkItem.Summary), WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/"), rootItem, rootItem.IsTicked == true ? true : false, nodeData);
          // Change set rows go in before the recursion, so in each child row its change sets come
          // before its own child work items.
          workitemNodeDto = InsertChangeSetsForNode(workitemNodeDto, (WorkItemHierarchyNodeDTO)childNodeDto);
          // Recurses into the child's own children, so the whole hierarchy below the root is built
          // at once.
          workitemNodeDto = InsertWorkItemsForNode(workitemNodeDto, repo, (WorkItemHierarchyNodeDTO)childNodeDto);
          // The child is attached only after its subtree is complete.
          rootItem.Add(workitemNodeDto);
        }
      }
      return rootItem;
    }

    /// <summary>
    /// Returns the data of each root row for the result view, whatever the root's tick state. Roots
    /// whose Handle is not hierarchy data are skipped, and an empty tree gives an empty list.
    /// </summary>
    private List<WorkItemHierarchyNodeData> GetChangeSetHierarchyfromTreeItems()
    {
      List<SourceWorkItemTreeItem> rootItems = SearchSourceDataContext.ToList();
      List<WorkItemHierarchyNodeData> changesetList = new List<WorkItemHierarchyNodeData>();
      if (rootItems.Count <= 0)
        return changesetList;
      foreach (SourceWorkItemTreeItem root in rootItems)
      {
        WorkItemHierarchyNodeData data = root.Handle as WorkItemHierarchyNodeData;
        if (data != null)
        {
          // For the root built for change sets without a work item, this data has a null WorkItem
          // and null Children.
          changesetList.Add(data);
        }
      }
      return changesetList;
    }
    #endregion

    #region Get WorkItems/ChangeSets and tie them
    /// <summary>
    /// Starts a background run of a dropped work item query. Its completion hands the matching work
    /// items to GetChangeSetsForWorkItemsAndDisplay, so a query drop leads to two background
    /// operations in turn.
    /// </summary>
    private void GetQueryAndDisplay(WorkItemQueryDragObject workItemQueryDragObject)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetQueryAndDisplay");
      // The source message shows progress until the chained fetch ends and recounts the tree.
      SetSourceMsg(FilesystemClientResourceUtil.OperationIsInProgress);
      // IsBlocking is false, so this method returns before the query runs.
      OperationRunner<WorkItemQueryDragObject, List<WorkItemWrapper>> runner = new OperationRunner<WorkItemQueryDragObject, List<WorkItemWrapper>>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress)) { IsBlocking = false };
      runner.Run(new OperationRunner<WorkItemQueryDragObject, List<WorkItemWrapper>>.RunWithProgress(GetQueryForWorkItemsOperation), workItemQueryDragObject, new OperationRunner<WorkItemQueryDragObject, List<WorkItemWrapper>>.RunCompleted(GetQueryForWorkItemsOperationCompleted));
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetQueryAndDisplay");
    }

    /// <summary>
    /// Runs the query and turns its rows into work item wrappers. It returns null when the drop
    /// object lacks a repository URL or item id, when the repository is unknown, or when no rows
    /// come back, and the completion then only recounts the tree.
    /// </summary>
    private List<WorkItemWrapper> GetQueryForWorkItemsOperation(WorkItemQueryDragObject argument, IProgressMonitor monitor)
    {
      // The monitor is sized at 100 units: 10 after the repository is found, 50 for the query and
      // 50 more after it.
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.LCS_Fetching_WorkItems, 100);
      try
      {
        if (argument == null || string.IsNullOrEmpty(argument.RepositoryURL) || string.IsNullOrEmpty(argument.ItemId))
        {
          return null;
        }

        // The repository is looked up by the URL carried in the drop object, not by the control's
        // default repository.
        ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(argument.RepositoryURL);
        if (repo == null)
        {
          return null;
        }
        monitor.Worked(10);

        // PostGetResultSetByQueryItemId() - displays a maximum of 100 at a time
        com.ibm.team.workitem.query.rest.dto.ResultSetDTO resultSetDTO = com.ibm.team.workitem.client.internalimpl.QueryClient.DefaultInstance.PostGetResultSetByQueryItemId(0, 100, argument.ItemId, repo, new SubProgressMonitor(monitor, 50));
        monitor.Worked(50);

        if (resultSetDTO == null || resultSetDTO.Rows == null)
        {
          return null;
        }

        List<WorkItemWrapper> wrapperList = new List<WorkItemWrapper>();
        foreach (com.ibm.team.workitem.query.rest.dto.ResultRowDTO row in resultSetDTO.Rows)
        {
          int workItemId;
          // A row id that does not parse leaves the work item number at 0.
          int.TryParse(row.Id, out workItemId);
          // Each wrapper carries the row's item id, so the next fetch groups it by repository
          // without another lookup by number.
          wrapperList.Add(new WorkItemWrapper(argument.RepositoryURL, row.ItemId, workItemId));
        }
        return wrapperList;
      }
      finally
      {
        // Done runs in finally, so the progress display ends on every early return and on
        // exceptions.
        monitor.Done();
      }
    }

    /// <summary>
    /// Any exception is reported to the user, but processing goes on: a non-empty result is still
    /// passed on, and otherwise the source message is reset from the current tree.
    /// </summary>
    private void GetQueryForWorkItemsOperationCompleted(WorkItemQueryDragObject argument, List<WorkItemWrapper> result, bool iscanceled, Exception exception)
    {
      if (exception != null)
      {
        ExceptionHandler.HandleException(FilesystemClientResourceUtil.LocateChangesetEditorTitle, exception.Message, exception);
      }
      if (result != null && result.Count > 0)
      {
        // Query results are not filtered against roots already shown here. The completion of the
        // change set fetch skips those work items.
        GetChangeSetsForWorkItemsAndDisplay(result);
      }
      else
      {
        SetSourceMsg();
      }
    }

    /// <summary>
    /// Starts the background fetch of change sets for the given work items. Its completion adds new
    /// roots to the tree and starts a search.
    /// </summary>
    private void GetChangeSetsForWorkItemsAndDisplay(List<WorkItemWrapper> workItemIds)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetChangeSetsForWorkItemsAndDisplay");
      // Replaced by the recount in the completion's finally block, including on cancel or error.
      SetSourceMsg(FilesystemClientResourceUtil.OperationIsInProgress);
      OperationRunner<List<WorkItemWrapper>, Dictionary<string, WorkItemHierarchyRootDTO>> runner = new OperationRunner<List<WorkItemWrapper>, Dictionary<string, WorkItemHierarchyRootDTO>>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress)) { IsBlocking = false };
      runner.Run(new OperationRunner<List<WorkItemWrapper>, Dictionary<string, WorkItemHierarchyRootDTO>>.RunWithProgress(GetChangeSetsForWorkItemsOperation), workItemIds, new OperationRunner<List<WorkItemWrapper>, Dictionary<string, WorkItemHierarchyRootDTO>>.RunCompleted(GetChangeSetsForWorkItemsAndDisplayCompleted));
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetChangeSetsForWorkItemsAndDisplay");
    }

    /// <summary>
    /// Groups work item ids by repository URL and makes one hierarchy request per repository. For
    /// example, items a and b in repository R1 and a numbered item 42 without an item id in R2 give
    /// R1 with a and b, and R2 with the id found for 42, so two requests are made.
    /// </summary>
    private Dictionary<string, WorkItemHierarchyRootDTO> GetChangeSetsForWorkItemsOperation(List<WorkItemWrapper> handleMap, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 10);
      try
      {
        //Get Repositoryurl, based on that it will fetch result for each repository.
        Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
        // Work items are grouped by repository URL, so one hierarchy request is made per
        // repository. When a work item has no item id, it is looked up by its number.
        foreach (WorkItemWrapper item in handleMap)
        {
          if (result.ContainsKey(item.RepositoryURL) && !string.IsNullOrEmpty(item.WorkItemItemID))
          {
            result[item.RepositoryURL].Add(item.WorkItemItemID);
          }
          else if (!string.IsNullOrEmpty(item.WorkItemItemID))
          {
            result.Add(item.RepositoryURL, new[] { item.WorkItemItemID }.ToList());
          }
          else
          {
            // The lookup by number runs on the background thread and uses a one-unit sub-monitor
            // for each such work item.
            WorkItemWrapper insetedItem = WorkItemWrapperUtil.GetWorkItemWrapperById(RepositoryConnectionUtils.ValidateRepositoryConnection(this, item.RepositoryURL), item.WorkItemID.ToString(), new SubProgressMonitor(monitor, 1));
            if (result.ContainsKey(item.RepositoryURL))
            {
              result[item.RepositoryURL].Add(insetedItem.WorkItemItemID);
            }
            else
            {
              result.Add(item.RepositoryURL, new[] { insetedItem.WorkItemItemID }.ToList());
            }
          }
        }

        Dictionary<string, WorkItemHierarchyRootDTO> resultMap = new Dictionary<string, WorkItemHierarchyRootDTO>();
        foreach (string repo in result.Keys)
        {
          // Work item ids go in the first list argument and the change set list is null, the
          // reverse of the change set drop path.
          WorkItemHierarchyRootDTO workitemHierarchyRootDTO = FilesystemWorkItemClient.DefaultInstance.ChangesetsforWorkItem(repo, result[repo], null, monitor);
          // Repository URLs are dictionary keys, so each repository appears once in the result
          // map.
          resultMap.Add(repo, workitemHierarchyRootDTO);
        }
        return resultMap;
      }
      finally
      {
        monitor.Done();
      }
    }

    /// <summary>
    /// Turns each returned hierarchy into tree roots on completion. Cancellation, errors and an
    /// empty map return early, and the finally block still recounts the tree so the in-progress
    /// message is replaced.
    /// </summary>
    private void GetChangeSetsForWorkItemsAndDisplayCompleted(List<WorkItemWrapper> handleMap, Dictionary<string, WorkItemHierarchyRootDTO> resultMap, bool isCancelled, Exception error)
    {
      try
      {
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetChangeSetsForWorkItemsAndDisplayCompleted");
        if (isCancelled)
        {
          return;
        }
        if (error != null)
        {
          // The error is only traced, not shown, and no roots are added.
          RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, error.Message);
          return;
        }
        if (resultMap == null || resultMap.Keys == null || resultMap.Keys.Count < 1)
        {
          return;
        }
        try
        {
          foreach (string repositoryUri in resultMap.Keys)
          {
            WorkItemHierarchyRootDTO collection = resultMap[repositoryUri];
            // A repository whose hierarchy is null or has no children adds nothing and does not
            // start a search.
            if (collection != null && collection.Children != null && collection.Children.Length != 0)
            {
              // The children array is copied before the loop, so the roots are built from that
              // copy.
              foreach (WorkItemHierarchyDTO child in collection.Children.ToList())
              {
                // Only handle WorkItemNodes at this time
                if (child is WorkItemHierarchyNodeDTO)
                {
                  WorkItemHierarchyNodeDTO nodeDto = child as WorkItemHierarchyNodeDTO;
                  // A work item that is already shown as a root is skipped, so adding the same
                  // item again does not duplicate it.
                  if (nodeDto.WorkItem != null && !currentRootWorkItemsDisplayed.Contains(nodeDto.WorkItem.ItemId))
                  {
                    // The id is recorded before the root is built, so a later root with the same
                    // id in this map or in a later fetch is skipped.
                    currentRootWorkItemsDisplayed.Add(nodeDto.WorkItem.ItemId);
                    WorkItemHierarchyNodeData nodeData = new WorkItemHierarchyNodeData
                    {
                      ChangeSets = nodeDto.ChangeSets,
                      WorkItem = nodeDto.WorkItem,
                      Children = nodeDto.Children,
                      RepositoryUrl = repositoryUri
                    };
                    // Roots built from work items start ticked, so all of their change sets are
                    // searched by default.
                    SourceWorkItemTreeItem rootItem = new SourceWorkItemTreeItem(string.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, nodeDto.WorkItem.Id, nodeDto.WorkItem.Summary), WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/"), null, true, nodeData);
                    // Only the work item's change sets are added. Child work item rows are not
                    // built here even when the show-child box is ticked, and they appear only when
                    // that box's Checked handler runs.
                    InsertChangeSetsForNode(rootItem, nodeDto);
                    SearchSourceDataContext.Add(rootItem);
                  }
                }
              }
              // The search starts inside the repository loop, so a fetch that returns hierarchies
              // for two repositories starts two searches.
              GetResultsForTargetAndDisplay(currentTargetsDisplayed);
            }
          }
        }
        catch (Exception e)
        {
          // Any failure while building the tree is only traced. Roots added before it stay in the
          // tree.
          RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, @"Error in LocateChangeSetControl: GetChangeSetsForWorkItemsAndDisplayCompleted" + e.Message);
        }
      }
      finally
      {
        // Runs on every path, including the early returns, so the source message always ends with
        // current counts.
        SetSourceMsg();
      }
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetChangeSetsForWorkItemsAndDisplayCompleted");
    }

    /// <summary>
    /// Starts the background fetch of work items for dropped change sets. The completion builds
    /// roots in which only the dropped change sets start ticked.
    /// </summary>
    private void GetWorkItemsForChangesetAndDisplay(List<ChangeSetData> changeSetWrappers)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetWorkItemsForChangesetAndDisplay");
      SetSourceMsg(FilesystemClientResourceUtil.OperationIsInProgress);
      OperationRunner<List<ChangeSetData>, Dictionary<string, WorkItemHierarchyRootDTO>> runner = new OperationRunner<List<ChangeSetData>, Dictionary<string, WorkItemHierarchyRootDTO>>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress)) { IsBlocking = false };
      runner.Run(new OperationRunner<List<ChangeSetData>, Dictionary<string, WorkItemHierarchyRootDTO>>.RunWithProgress(GetWorkItemsForChangesetOperation), changeSetWrappers, new OperationRunner<List<ChangeSetData>, Dictionary<string, WorkItemHierarchyRootDTO>>.RunCompleted(GetWorkItemsForChangesetOperationCompleted));
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetWorkItemsForChangesetAndDisplay");
    }

    /// <summary>
    /// Groups dropped change set ids by repository URL and makes one hierarchy request per
    /// repository. For example, change sets c1 and c2 from R1 and c3 from R2 give two requests, one
    /// with c1 and c2, one with c3.
    /// </summary>
    private Dictionary<string, WorkItemHierarchyRootDTO> GetWorkItemsForChangesetOperation(List<ChangeSetData> handleMap, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 10);
      try
      {
        //Get Repositoryurl, based on that it will fetch result for each repository.
        Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
        foreach (ChangeSetData item in handleMap)
        {
          if (result.ContainsKey(item.RepositoryURL))
          {
            result[item.RepositoryURL].Add(item.ChangeSetItemID);
          }
          else
          {
            result.Add(item.RepositoryURL, new[] { item.ChangeSetItemID }.ToList());
          }
        }

        Dictionary<string, WorkItemHierarchyRootDTO> resultMap = new Dictionary<string, WorkItemHierarchyRootDTO>();
        foreach (string repo in result.Keys)
        {
          // Change set ids go in the second list argument and the work item list is null, so the
          // server finds the work items linked to these change sets.
          WorkItemHierarchyRootDTO workitemHierarchyRootDTO = FilesystemWorkItemClient.DefaultInstance.ChangesetsforWorkItem(repo, null, result[repo], monitor);
          resultMap.Add(repo, workitemHierarchyRootDTO);
        }
        return resultMap;
      }
      finally
      {
        monitor.Done();
      }
    }

    /// <summary>
    /// Builds roots from the returned hierarchies. Linked work items become roots with only the
    /// dropped change sets ticked, and change sets the server returns without a work item are
    /// gathered into one extra fully ticked root per repository.
    /// </summary>
    private void GetWorkItemsForChangesetOperationCompleted(List<ChangeSetData> handleMap, Dictionary<string, WorkItemHierarchyRootDTO> resultMap, bool isCancelled, Exception error)
    {
      try
      {
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetWorkItemsForChangesetOperationCompleted");
        // Like the work item path, cancel and error return early, and the finally block still
        // recounts the tree.
        if (isCancelled)
        {
          return;
        }
        if (error != null)
        {
          RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, error.Message);
          return;
        }
        if (resultMap == null || resultMap.Keys == null || resultMap.Keys.Count < 1)
        {
          return;
        }
        try
        {
          foreach (string repositoryUri in resultMap.Keys)
          {
            WorkItemHierarchyRootDTO collection = resultMap[repositoryUri];
            if (collection.Children != null && collection.Children.Length != 0)
            {
              foreach (WorkItemHierarchyDTO child in collection.Children)
              {
                // Only handle WorkItemNodes at this time
                if (child is WorkItemHierarchyNodeDTO)
                {
                  WorkItemHierarchyNodeDTO nodeDto = child as WorkItemHierarchyNodeDTO;
                  if (nodeDto.WorkItem != null && !currentRootWorkItemsDisplayed.Contains(nodeDto.WorkItem.ItemId))
                  {
                    currentRootWorkItemsDisplayed.Add(nodeDto.WorkItem.ItemId);
                    WorkItemHierarchyNodeData nodeData = new WorkItemHierarchyNodeData
                    {
                      ChangeSets = nodeDto.ChangeSets,
                      WorkItem = nodeDto.WorkItem,
                      Children = nodeDto.Children,
                      RepositoryUrl = repositoryUri
                    };
                    // For dropped change sets, the root starts with no state. Only the dropped
                    // change sets are ticked below it, and the root's state is then derived from
                    // them.
                    SourceWorkItemTreeItem rootItem = new SourceWorkItemTreeItem(string.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, nodeDto.WorkItem.Id, nodeDto.WorkItem.Summary), WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/"), null, null, nodeData);
                    // Adds every change set of the work item, but only those whose ids are in
                    // handleMap start ticked.
                    InsertChangeSetsForNode(rootItem, nodeDto, handleMap);
                    // For example, a work item with three change sets of which one was dropped has
                    // rows ticked true, false and false, so the root becomes indeterminate. If all
                    // three were dropped, it becomes ticked.
                    rootItem.IsTicked = GetThreeState(rootItem);
                    SearchSourceDataContext.Add(rootItem);
                  }
                }
              }
            }
            //Create no workitem node
            if (collection.ChangeSets != null)
            {
              List<ChangeSetDTO> changesets = collection.ChangeSets.ToList();
              if (changesets != null && changesets.Count > 0)
              {
                // This root has a null WorkItem, so removing it does not touch
                // currentRootWorkItemsDisplayed, and dropping the same change sets again adds
                // another such root.
                WorkItemHierarchyNodeData nodeData = new WorkItemHierarchyNodeData()
                {
                  ChangeSets=collection.ChangeSets,
                  WorkItem=null,
                  Children=null,
                  RepositoryUrl = repositoryUri
                };
                // The singular or plural message is chosen by count. For example, 3 change sets
                // use the plural format with 3.
                SourceWorkItemTreeItem rootItem = new SourceWorkItemTreeItem(changesets.Count == 1 ? string.Format(LCSMessages.LocateChangesetEditorNoWorkItemsforChangeset, 1) : string.Format(LCSMessages.LocateChangesetEditorNoWorkItemsforChangesets, changesets.Count), WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/"), null, true, nodeData);
                foreach (ChangeSetDTO changeSetDto in changesets)
                {
                  string date = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
                  string itemText = string.Format(FilesystemUIResourceUtil.ChangesetsFormat,
                      changeSetDto.Component.Name,
                      changeSetDto.Author.FullName,
                      changeSetDto.Comment,
                      date);
                  // Each row uses the same text format as the other change set rows and starts
                  // ticked.
                  rootItem.Add(new SourceChangesetTreeItem(itemText, FilesystemImageCollection.GetImageUri(@"images\compchange.gif"), rootItem, true, changeSetDto));
                }
                SearchSourceDataContext.Add(rootItem);
              }
            }
            // Starts a search for each repository whose hierarchy had children or unlinked change
            // sets. As in the work item path, two repositories mean two searches.
            if (collection.Children != null || collection.ChangeSets != null)
            {
              GetResultsForTargetAndDisplay(currentTargetsDisplayed);
            }
          }
        }
        catch (Exception e)
        {
          // Failures while building roots are traced only. Roots already added stay.
          RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, @"Error in LocateChangeSetControl: GetWorkItemsForChangesetOperationCompleted" + e.Message);
        }
      }
      finally
      {
        // Recounts the tree on every path so the in-progress message is replaced.
        SetSourceMsg();
      }
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetWorkItemsForChangesetOperationCompleted");
    }
    #endregion

    #region ButtonClick eventhandlers - WorkItems
    /// <summary>
    /// Lets the user pick work items in a selection dialog, then fetches change sets for the picked
    /// items not yet shown as roots. Nothing happens when the dialog returns nothing or every pick
    /// is already shown.
    /// </summary>
    private void AddWorkItemButtonClick(object sender, RoutedEventArgs e)
    {
      List<WorkItemSummary> results = WorkItemSelectionDialog.GetWorkItems(this);
      if (results != null && results.Count > 0)
      {
        List<WorkItemWrapper> selectedItemList = new List<WorkItemWrapper>();
        foreach (WorkItemSummary result in results)
        {
          if (currentRootWorkItemsDisplayed.Contains(result.ItemId) == false)
          {
            // The repository URL is read from the connection of the project area's parent
            // repository, so picks from several repositories are grouped correctly in the fetch.
            selectedItemList.Add(new WorkItemWrapper(result.ProjectArea.Parent.ConnectionInfo.RepositoryURI, result.ItemId, result.Id));
          }
        }
        if (selectedItemList.Count > 0)
        {
          GetChangeSetsForWorkItemsAndDisplay(selectedItemList);
        }
      }
    }

    private void OnItemSelected(object sender, RoutedEventArgs e)
    {
      // The cast expects the routed event to come from a tree view item container. The owner is
      // the TreeView for root rows and the parent TreeViewItem for nested rows.
      ItemsControl parent = ItemsControl.ItemsControlFromItemContainer((TreeViewItem)e.OriginalSource);
      // Remove is enabled only when the selected node is a root, whose container belongs to the
      // TreeView itself. Remove acts only on roots.
      RemoveWorkItemButton.IsEnabled = parent is TreeView;
    }

    /// <summary>
    /// Removes each selected root, forgets its work item id, then recounts and searches again with
    /// the remaining ticked change sets. With nothing selected, nothing changes.
    /// </summary>
    private void RemoveWorkItemButtonClick(object sender, RoutedEventArgs e)
    {
      // The tree allows more than one selected item, so all of them are processed.
      List<object> items = SourceDisplayTreeView.GetSelectedItems();
      if (items != null && items.Count > 0)
      {
        foreach (object obj in items)
        {
          // Only roots are removed. Selected change sets and child work items are ignored.
          if (obj is SourceWorkItemTreeItem && ((SourceWorkItemTreeItem)obj).Parent == null)
          {
            // Removing the root drops its change set rows and child rows with it, since they live
            // in the root's SubItems.
            SearchSourceDataContext.Remove(obj as SourceWorkItemTreeItem);
            WorkItemHierarchyNodeData wid = ((SourceWorkItemTreeItem)obj).Handle as WorkItemHierarchyNodeData;
            if (wid != null && wid.WorkItem != null)
            {
              string itemId = wid.WorkItem.ItemId;
              if (!string.IsNullOrEmpty(itemId) && currentRootWorkItemsDisplayed.Contains(itemId))
              {
                // The id is forgotten so the same work item can be added again later.
                currentRootWorkItemsDisplayed.Remove(itemId);
              }
            }
          }
        }
        // Counts and results are refreshed once after all removals, not per removed root.
        SetSourceMsg();
        GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        // Focus goes back to the tree so keyboard selection continues there.
        SourceDisplayTreeView.Focus();
        if (SourceDisplayTreeView.Items.Count == 0)
        {
          // With no roots left there is nothing to remove, so the button is disabled until a new
          // root is selected.
          RemoveWorkItemButton.IsEnabled = false;
        }
      }
    }
    #endregion

    #region ChangeSet checkbox methods

    /// <summary>
    /// Handles a box turning ticked. Every descendant is set ticked, each ancestor is recomputed
    /// from its children, the source message is recounted, and a search runs only if this event
    /// began the cascade.
    /// </summary>
    private void ThreeStateCheckBox_Checked(object sender, RoutedEventArgs e)
    {
      CheckBox checkBox = sender as CheckBox;
      if (checkBox != null)
      {
        TreeItem node = checkBox.DataContext as TreeItem;
        // This has to run before UpdateChildren and UpdateParent. Otherwise the cascaded events
        // would see no starting node, and each would start its own search.
        bool skipresultFetch = shouldSkipResultFetch(checkBox, node);
        if (node != null)
        {
          // Setting each child's IsTicked raises this handler again for that child's box, and
          // those nested calls see a starting node already set and skip their own searches.
          UpdateChildren(node, true);
          // Parents are recomputed after the children, so each parent sees its children's final
          // state.
          UpdateParent(node);
        }
        // The count is refreshed for every event in the cascade, including the skipped ones.
        SetSourceMsg();
        if(!skipresultFetch)
        {
          GetResultsForTargetAndDisplay(currentTargetsDisplayed);
          // Clearing the starting node after the outer fetch lets the next user click become a new
          // starting node.
          startingNode = null;
        }
      }
    }

    /// <summary>
    /// Checking or unchecking one box sets IsTicked on its children and parents, and each of those
    /// changes raises Checked, Unchecked or Indeterminate again. The first handler records its node
    /// in startingNode. Later events for that node or any of its descendants return true, so only
    /// the outer handler starts a result search. startingNode is static, so all instances of this
    /// control share it.
    /// </summary>
    private bool shouldSkipResultFetch(CheckBox checkBox, TreeItem treeItem)
    {
      // Three outcomes: no starting node means this event starts a cascade and may search. A node
      // that is the starting node or lies below it is part of the cascade and skips. Any other
      // node replaces the starting node and may search.
      bool skipfetch=false;
      if (startingNode == null)
      {
        startingNode = treeItem;
      }
      else if (isChild(treeItem) || startingNode == treeItem)
      {
        skipfetch = true;
      }
      else
      {
        // Reached when an event comes from outside the current cascade, for example an ancestor
        // recomputed by UpdateParent. That node becomes the new starting node and does not skip.
        startingNode = checkBox.DataContext as TreeItem;
      }
      return skipfetch;
    }

    /// <summary>
    /// Returns true when startingNode is a proper ancestor of treeItem. The node itself is not
    /// checked here. For example, with root R as the starting node, a change set row C whose Parent
    /// is R gives true at the first step.
    /// </summary>
    private bool isChild(TreeItem treeItem)
    {
      TreeItem parent;
      // Walks up the Parent chain until it reaches a row with no parent, which is a root.
      while (treeItem.Parent != null)
      {
        parent = treeItem.Parent;
        if (parent == startingNode)
          return true;
        treeItem = parent;
      }
      return false;
    }

    /// <summary>
    /// Mirror of the Checked handler: every descendant is set unticked, ancestors are recomputed,
    /// and only the event that began the cascade searches.
    /// </summary>
    private void ThreeStateCheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
      CheckBox checkBox = sender as CheckBox;
      if (checkBox != null)
      {
        TreeItem node = checkBox.DataContext as TreeItem;
        // Must run before the children are changed, for the same reason as in the Checked handler.
        bool skipresultFetch= shouldSkipResultFetch(checkBox, node);
        if (node != null)
        {
          UpdateChildren(node, false);
          UpdateParent(node);
        }
        SetSourceMsg();
        if (!skipresultFetch)
        {
          GetResultsForTargetAndDisplay(currentTargetsDisplayed);
          // Cleared after the outer search so the next user click starts a fresh cascade.
          startingNode = null;
        }
      }
    }

    /// <summary>
    /// An indeterminate box says nothing about its children, so only its ancestors are recomputed.
    /// It neither starts a search nor touches the starting node.
    /// </summary>
    private void ThreeStateCheckBox_Indeterminate(object sender, RoutedEventArgs e)
    {
      CheckBox checkBox = sender as CheckBox;
      if (checkBox != null)
      {
        TreeItem node = checkBox.DataContext as TreeItem;
        if (node != null)
        {
          UpdateParent(node);
        }
      }
    }

    /// <summary>
    /// Sets every descendant to isChecked. The recursion only goes below children whose state
    /// actually changed, so a subtree already at that value is left as it is.
    /// </summary>
    private void UpdateChildren(TreeItem node, bool isChecked)
    {
      foreach (TreeItem item in node)
      {
        if (item.IsTicked != isChecked)
        {
          // Setting the value raises the child's checkbox event as well, which this method relies
          // on the starting node to keep from searching.
          item.IsTicked = isChecked;
          UpdateChildren(item, isChecked);
        }
      }
    }

    /// <summary>
    /// Recomputes each ancestor from its children, from the node's parent up to the root. A root
    /// has no parent and returns at once.
    /// </summary>
    private void UpdateParent(TreeItem node)
    {
      if (node.Parent != null)
      {
        TreeItem parent = node.Parent;
        // For example, if one of two change sets under a ticked root is unticked, the root becomes
        // null, which shows as indeterminate.
        parent.IsTicked = GetThreeState(parent);
        UpdateParent(parent);
      }
    }

    /// <summary>
    /// Returns true when every child is ticked and false when none is. Mixed or indeterminate
    /// children give null. A node with no children also gives null, because both flags stay true.
    /// For example, children ticked true, false and true give null, and children true and true give
    /// true.
    /// </summary>
    private bool? GetThreeState(TreeItem parent)
    {
      bool allChecked = true, allUnchecked = true;
      foreach (TreeItem child in parent)
      {
        if (child.IsTicked == true)
        {
          if (allUnchecked)
            allUnchecked = false;
        }
        else if (child.IsTicked == false)
        {
          if (allChecked)
            allChecked = false;
        }
        else // indeterminate
        {
          if (allUnchecked)
            allUnchecked = false;
          if (allChecked)
            allChecked = false;
        }
      }
      if (allChecked && allUnchecked) return null; // no children
      if (allChecked) return true;
      if (allUnchecked) return false;
      return null;
    }

    private void SourceShowChildCheckBox_Checked(object sender, RoutedEventArgs e)
    {
      // A copy of the roots, because the bound collection is cleared and refilled below.
      List<SourceWorkItemTreeItem> rootItems = SearchSourceDataContext.ToList();
      // An empty tree returns without a recount or a search.
      if (rootItems.Count <= 0)
        return;
      foreach (SourceWorkItemTreeItem root in rootItems)
      {
        WorkItemHierarchyNodeData wid = root.Handle as WorkItemHierarchyNodeData;
        // Roots without stored children, including the root for change sets without a work item,
        // are left as they are.
        if (wid != null && wid.Children != null && wid.Children.Length != 0)
        {
          // Child work items come from the Children stored on the root's data, so showing them
          // needs no server call.
          InsertWorkItemsForNode(root,wid.RepositoryUrl, wid);
        }
      }
      // SubItems were changed in place. Removing and re-adding the roots makes the bound tree
      // rebuild them.
      SearchSourceDataContext.Clear();
      foreach (SourceWorkItemTreeItem item in rootItems)
      {
        SearchSourceDataContext.Add(item);
      }
      // The new child rows can add ticked work items and change sets, so both the counts and the
      // search are refreshed.
      SetSourceMsg();
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }

    /// <summary>
    /// Removes the child work item rows directly under each root, which takes their whole subtrees
    /// with them, and then refreshes the tree, counts and search. Change set rows stay.
    /// </summary>
    private void SourceShowChildCheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
      List<SourceWorkItemTreeItem> rootItems = SearchSourceDataContext.ToList();
      if (rootItems.Count <= 0)
        return;
      foreach (SourceWorkItemTreeItem root in rootItems)
      {
        IList<TreeItem> subitems = root.SubItems;
        if (subitems != null && subitems.Count > 0)
        {
          foreach (TreeItem subitem in subitems)
          {
            if (subitem is SourceWorkItemTreeItem)
              root.Remove(subitem);
          }
        }
      }
      // Same remove-and-re-add of the roots as in the Checked handler, so the bound tree shows the
      // removal.
      SearchSourceDataContext.Clear();
      foreach (SourceWorkItemTreeItem item in rootItems)
      {
        SearchSourceDataContext.Add(item);
      }
      SetSourceMsg();
      // The removed child rows may have held ticked change sets, so a new search runs without
      // them.
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }
    #endregion

    #region ButtonClick eventhandlers - Targets
    /// <summary>
    /// Opens the workspace and stream picker seeded with the current default repository. The flags
    /// differ from the workspace button's in their second and third positions.
    /// </summary>
    private void AddStreamButton_Click(object sender, RoutedEventArgs e)
    {
      WorkspaceStreamPickerDataContext dataContext = new WorkspaceStreamPickerDataContext(repository, true, true, false, true);
      WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(this, dataContext);
      WPFUtil.ShowModalDialog(dialog);
      // Only a dialog closed with a true result and a non-null selection adds targets. Cancel
      // leaves the list unchanged.
      if (true == dialog.DialogResult && dialog.SelectedWorkspaces != null)
      {
        AddToTargetListView(dialog.SelectedWorkspaces);
      }
    }

    /// <summary>
    /// Same picker as the stream button, with the second and third flags swapped.
    /// </summary>
    private void AddRepositoryWorkspaceButton_Click(object sender, RoutedEventArgs e)
    {
      WorkspaceStreamPickerDataContext dataContext = new WorkspaceStreamPickerDataContext(repository, true, false, true, true);
      WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(this, dataContext);
      WPFUtil.ShowModalDialog(dialog);
      if (true == dialog.DialogResult && dialog.SelectedWorkspaces != null)
      {
        AddToTargetListView(dialog.SelectedWorkspaces);
      }
    }

    /// <summary>
    /// Opens the snapshot selection wizard and, if the wizard reports it finished, adds the chosen
    /// snapshots as targets in one batch with a single search.
    /// </summary>
    private void AddSnapshotButton_Click(object sender, RoutedEventArgs e)
    {
      SnapshotSelectionWizardController wizard = new SnapshotSelectionWizardController(null, FilesystemUIResourceUtil.SearchSnapshotsCaption, FilesystemUIResourceUtil.SearchSnapshotsCaption, null, null, true, true);
      wizard.Show();
      // The wizard data is read right after Show returns, and a cancelled wizard leaves IsFinished
      // false.
      var wizarddata = wizard.WizardData as SnapshotSelectionWizardData;
      if(wizarddata != null && wizarddata.IsFinished)
      {
        AddToTargetListView(wizarddata.SelectedSnapshots);
      }
    }

    private void TargetRemoveButton_Click(object sender, RoutedEventArgs e)
    {
      // Removes every selected row and its target, then searches again. With nothing selected, no
      // target is removed and no search runs.
      if (this.TargetDisplayListBox.SelectedItems != null && TargetDisplayListBox.SelectedItems.Count > 0)
      {
        // The selected rows are copied first, because removing rows from the bound collection
        // changes the list box's selection while it is being read.
        List<TargetListViewItem> results = new List<TargetListViewItem>();
        foreach (object item in TargetDisplayListBox.SelectedItems)
        {
          if (item is TargetListViewItem)
          {
            results.Add(item as TargetListViewItem);
          }
        }
        foreach (TargetListViewItem result in results)
        {
          // An inaccessible id is cleared from both lists, so re-adding the target will query it
          // again.
          if (inaccessibleTargetIdsList.Contains(result.WorkspaceObject.ItemId))
          {
            inaccessibleTargetIdsList.Remove(result.WorkspaceObject.ItemId);
            if(ongoingInaccessibleItemIdList.Contains(result.WorkspaceObject.ItemId))
            {
              ongoingInaccessibleItemIdList.Remove(result.WorkspaceObject.ItemId);
            }
          }
          // Removes the target object held by the row, so the match is by reference, not by item
          // id.
          currentTargetsDisplayed.Remove(result.WorkspaceObject);
          // The row is removed at once so the list changes before the new search completes.
          TargetResultDataContext.Remove(result);
        }
        // One search for the whole removal.
        GetResultsForTargetAndDisplay(currentTargetsDisplayed);
      }
      else
      {
        // With nothing selected, the details button is disabled and nothing is removed.
        ShowResultDetails.IsEnabled = false;
      }
    }

    private void TargetRefreshButton_Click(object sender, RoutedEventArgs e)
    {
      // Runs the search again with the same targets and the current ticks.
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }

    /// <summary>
    /// Adds the workspaces and streams from the cached pending-changes view as targets, together
    /// with the incoming and outgoing flow targets of each workspace and of each of its components.
    /// Duplicates across workspaces are dropped by the batch add, which also runs one search.
    /// </summary>
    private void OnShowPCvTargets(object sender, RoutedEventArgs e)
    {
      //Get the list of workspaces pased on filters and add to the source workspaces control
      SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
      if (syncView != null && null != syncView.Workspaces)
      {
        List<BasicWorkspaceDetails> results = new List<BasicWorkspaceDetails>();
        foreach (WorkspaceSyncDTO item in syncView.Workspaces)
        {
          // The workspace itself keeps its own stream flag, while flow targets are always added as
          // streams.
          results.Add(new BasicWorkspaceDetails(item.WorkspaceItemId, item.RepositoryUrl, item.WorkspaceName, item.IsStream, null));
          // Incoming and outgoing flow targets are added as streams, along with the workspace
          // itself and each component's flow targets.
          if (!String.IsNullOrEmpty(item.TargetIncomingWorkspaceItemId))
          {
            results.Add(new BasicWorkspaceDetails(item.TargetIncomingWorkspaceItemId,
              item.TargetIncomingRepositoryUrl,
              item.TargetIncomingWorkspaceName,
              true,
              null));
          }
          if (!String.IsNullOrEmpty(item.TargetOutgoingWorkspaceItemId))
          {
            results.Add(new BasicWorkspaceDetails(item.TargetOutgoingWorkspaceItemId,
              item.TargetOutgoingRepositoryUrl,
              item.TargetOutgoingWorkspaceName,
              true,
              null));
          }
          if (item.Components != null)
          {
            foreach (ComponentSyncDTO component in item.Components)
            {
              if (!String.IsNullOrEmpty(component.TargetIncomingWorkspaceItemId))
              {
                results.Add(new BasicWorkspaceDetails(component.TargetIncomingWorkspaceItemId,
                  component.TargetIncomingRepositoryUrl,
                  component.TargetIncomingWorkspaceName,
                  true,
                  null));
              }

              if (!String.IsNullOrEmpty(component.TargetOutgoingWorkspaceItemId))
              {
                results.Add(new BasicWorkspaceDetails(component.TargetOutgoingWorkspaceItemId,
                  component.TargetOutgoingRepositoryUrl,
                  component.TargetOutgoingWorkspaceName,
                  true,
                  null));
              }
            }
          }
        }
        // An empty result adds nothing and starts no search.
        if (results.Count > 0)
        {
          AddToTargetListView(results);
        }
      }
    }

    /// <summary>
    /// For each logged-in repository, a background operation fetches all project areas, and its
    /// completion fetches their streams and adds them as targets. Each repository's chain runs and
    /// searches on its own.
    /// </summary>
    private void OnShowPaTaTargets(object sender, RoutedEventArgs e)
    {
      //For each repository get project areas
      ITeamRepository[] repos = TeamRepositoryClient.DefaultInstance.GetTeamRepositories();
      if (repos != null)
      {
        foreach (ITeamRepository repo in repos)
        {
          // Project areas are fetched only for repositories that are online, with one background
          // operation for each repository.
          if (repo.State == TeamRepositoryState.STATE_LOGGED_IN)
          {
            OperationRunner<ITeamRepository, List<ProjectAreaWorkingCopy>> teamAreaRunner = new OperationRunner<ITeamRepository, List<ProjectAreaWorkingCopy>>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress)) { IsBlocking = false };
            teamAreaRunner.Run(new OperationRunner<ITeamRepository, List<ProjectAreaWorkingCopy>>.RunWithProgress(GetAllProjectsAreasForTargetOperation), repo, new OperationRunner<ITeamRepository, List<ProjectAreaWorkingCopy>>.RunCompleted(GetResultsForProjectsAndDisplay));
          }
        }
      }
    }

    /// <summary>
    /// Fetches every project area of one repository, giving the fetch 8 of the 10 monitor units.
    /// </summary>
    private List<ProjectAreaWorkingCopy> GetAllProjectsAreasForTargetOperation(ITeamRepository repository, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
      try
      {
        return ProcessClient.GetInstance().GetAllProjectAreas(repository, new SubProgressMonitor(monitor, 8));
      }
      finally
      {
        monitor.Done();
      }
    }

    /// <summary>
    /// Completion of the project area fetch. An exception is traced and stops here, and a cancelled
    /// or null result adds nothing.
    /// </summary>
    private void GetResultsForProjectsAndDisplay(ITeamRepository argument, List<ProjectAreaWorkingCopy> projectAreas, bool iscanceled, Exception exception)
    {
      if (exception != null)
      {
        RTCTrace.Exception(exception);
        return;
      }
      if (projectAreas != null && !iscanceled)
      {
        GetStreamsandAddToTargetListView(projectAreas);
      }
    }
    #endregion

    #region Get Results and Display methods
    /// <summary>
    /// Starts a background search over the given targets. The ticked change sets are collected here
    /// on the calling side before the operation starts, so ticks changed after this call do not
    /// affect this run.
    /// </summary>
    private void GetResultsForTargetAndDisplay(List<TargetInputDetails> targets)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetResultsForTargetAndDisplay");
      //For all target wrappers, get matches
      ResultsInputHolder inputHolder = new ResultsInputHolder();
      // Stored in the field as well, so the result view later gets the change sets of the last
      // search that was started.
      currentCheckedChangeSets = GetCheckChangeSets();
      inputHolder.SelectedChangesetsList = currentCheckedChangeSets;
      // The list itself is assigned, not a copy, so the background run and the completion read the
      // same object that add and remove paths change.
      inputHolder.TargetList = targets;
      inputHolder.IncludePortsInSearch = true;
      // Starts empty. The background run adds each repository whose search needed a new login, and
      // the completion marks that repository's targets.
      inputHolder.ExpiredRepositories = new List<string>();
      SetTargetMsg(FilesystemClientResourceUtil.OperationIsInProgress);
      // IsBlocking is false, so this returns at once and the target message shows progress until
      // the completion resets it.
      OperationRunner<ResultsInputHolder, ResultOutputHolder> runner = new OperationRunner<ResultsInputHolder, ResultOutputHolder>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress)) { IsBlocking = false };
      runner.Run(new OperationRunner<ResultsInputHolder, ResultOutputHolder>.RunWithProgress(GetResultsForTargetOperation), inputHolder, new OperationRunner<ResultsInputHolder, ResultOutputHolder>.RunCompleted(GetResultsForTargetAndDisplayCompleted));
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetResultsForTargetAndDisplay");
    }

    /// <summary>
    /// Groups targets by repository, builds one location request per repository, collects the
    /// results by repository URL, then caches details of found change sets that were not inputs.
    /// With no targets it returns null.
    /// </summary>
    private ResultOutputHolder GetResultsForTargetOperation(ResultsInputHolder resultsInput, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
      try
      {
        List<TargetInputDetails> targetList = resultsInput.TargetList;
        List<ChangeSetDTO> inputChangeSets = resultsInput.SelectedChangesetsList;

        Dictionary<string, List<TargetInputDetails>> repositoryGroups = new Dictionary<string, List<TargetInputDetails>>();
        Dictionary<string, ScmChangeSetLocationsResult> result = new Dictionary<string, ScmChangeSetLocationsResult>();

        if (targetList != null && targetList.Count > 0)
        {
          // Targets without a repository URL are left out of every request.
          foreach (TargetInputDetails target in targetList.Where(target => (target.RepositoryUrl != null)))
          {
            if (repositoryGroups.ContainsKey(target.RepositoryUrl))
            {
              repositoryGroups[target.RepositoryUrl].Add(target);
            }
            else
            {
              repositoryGroups.Add(target.RepositoryUrl, new List<TargetInputDetails> { target });
            }
          }

          foreach (string repositoryId in repositoryGroups.Keys)
          {
            // The repository is looked up by URL for each group, and the request is sent through
            // that repository.
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryId);

            // One parameter object per repository. Id arrays stay unset when their list is empty,
            // so only target kinds present are sent.
            ParmsGetChangeSetLocations parms = new ParmsGetChangeSetLocations();
            List<string> snapids = new List<string>();
            List<string> baselineSetIds = new List<string>();
            List<string> itemIds = new List<string>();

            foreach (TargetInputDetails target in repositoryGroups[repositoryId])
            {
              // Targets of type BASELINE_SET go to the snapshot id list, and targets of type
              // BASELINE go to the baseline id list. Streams and workspaces share one list.
              switch (target.TargetInputType)
              {
                case ResultTreeItemType.BASELINE_SET:
                  snapids.Add(target.ItemId);
                  break;
                case ResultTreeItemType.BASELINE:
                  baselineSetIds.Add(target.ItemId);
                  break;
                case ResultTreeItemType.STREAM:
                case ResultTreeItemType.WORKSPACE:
                  itemIds.Add(target.ItemId);
                  break;
              }
            }
            if (snapids.Count > 0)
            {
              parms.snapshotItemIds = snapids.ToArray();
            }
            if (baselineSetIds.Count > 0)
            {
              parms.baselineItemIds = baselineSetIds.ToArray();
            }
            if (itemIds.Count > 0)
            {
              List<string> acessibleworkspaceId=new List<string>();
              foreach (string itemId in itemIds)
              {
                // Workspaces and streams that an earlier search reported as inaccessible are left
                // out of the request, so one denied item does not fail the whole repository.
                if(!ongoingInaccessibleItemIdList.Contains(itemId))
                {
                  acessibleworkspaceId.Add(itemId);
                }
              }
              if (acessibleworkspaceId.Count > 0)
              {
                parms.workspaceItemIds = acessibleworkspaceId.ToArray();
              }
            }
            // Port search is always on, since the input holder's flag starts true and is set true
            // again before each run.
            parms.includePorts = resultsInput.IncludePortsInSearch;
            // The server is queried only when at least one change set is ticked. With none ticked,
            // the result stays empty, and the completed handler lists every target with no
            // matches.
            if (inputChangeSets != null && inputChangeSets.Count > 0)
            {
              // The same ticked change set ids are sent to every repository, including change sets
              // from other repositories.
              parms.changeSetItemIds =
                  inputChangeSets.Select(changesetDto => changesetDto.ItemId).ToArray();
              try
              {
                // Each repository call gets its own 75-unit sub-monitor.
                ScmChangeSetLocationsResult subresult = ScmClient.DefaultInstance.GetChangeSetLocations(repository, parms, new SubProgressMonitor(monitor, 75));
                result.Add(repositoryId, subresult);
              }
              catch (AuthenticationRequiredException ex)
              {
                // A login failure marks the repository as expired and stores a null result for it,
                // so the completion still lists its targets, marked expired, instead of failing
                // the whole search. Other exceptions end the run and reach the completion as its
                // error.
                resultsInput.ExpiredRepositories.Add(repositoryId);
                result.Add(repositoryId, null);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, ex.Message);
              }
            }
          }
          ResultOutputHolder outputHolder = new ResultOutputHolder() { Result = result };
          //Populate the changeset cache
          CacheChangeDetails(resultsInput, outputHolder, new SubProgressMonitor(monitor, 25));
          return outputHolder;
        }
      }
      finally
      {
        monitor.Done();
      }
      // Reached only when there are no targets. The completed handler treats a null output as an
      // empty result.
      return null;
    }

    /// <summary>
    /// Turns the search result into list rows. Cancel returns without touching rows, a permission
    /// denial adds the denied id to the inaccessible lists and may retry once, other errors are
    /// shown to the user, and otherwise every row is rebuilt from the result. The finally block
    /// always refreshes the target count message.
    /// </summary>
    private void GetResultsForTargetAndDisplayCompleted(ResultsInputHolder resultsInput, ResultOutputHolder resultOutput, bool isCancelled, Exception error)
    {
      try
      {
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetResultsForTargetAndDisplay");
        if (isCancelled)
        {
          return;
        }
        if (error != null)
        {
          RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, error.Message);
          TeamRepositoryException baseE = error.GetBaseException() as TeamRepositoryException;
          // When the server denies access, it names one item in ErrorData. That id goes on the
          // inaccessible list, and the search runs again without it. Each id is retried at most
          // once, because ongoingInaccessibleItemIdList blocks a second retry for the same id.
          // Targets on the inaccessible list are then marked in place, and the result list is left
          // as it was.
          if (baseE != null && baseE.RemoteExceptionType== "com.ibm.team.repository.common.PermissionDeniedException")
          {
            string inaccessibleItemId=null;
            JSONObject data = baseE.ErrorData;
            if (data != null)
            {
              inaccessibleItemId = data.Get("itemId") as string;
              if (inaccessibleItemId != null)
                inaccessibleTargetIdsList.Add(inaccessibleItemId);
            }
            if (inaccessibleItemId!= null && !ongoingInaccessibleItemIdList.Contains(inaccessibleItemId))
            {
              ongoingInaccessibleItemIdList.Add(inaccessibleItemId);
              // The retry passes the same target list. In the new request, the denied id is left
              // out if it is a workspace or stream id.
              GetResultsForTargetAndDisplay(resultsInput.TargetList);
            }
            if (inaccessibleTargetIdsList != null && inaccessibleTargetIdsList.Count > 0)
            {
              // Labels are changed on the target objects themselves, and the rows already shown
              // stay until a later search rebuilds them.
              ShowErrorsinResult(resultsInput);
              return;
            }
          }
          else
          {
            // Any other error is shown to the user and the previous rows stay.
            ExceptionHandler.HandleException(FilesystemClientResourceUtil.LocateChangesetEditorTitle, error.Message, error);
          }
          return;
        }
        // Old rows are cleared only after error handling, so a failed or denied search leaves the
        // previous results on screen.
        Dictionary<string, ScmChangeSetLocationsResult> results = resultOutput == null ? null : resultOutput.Result;
        // Cleared only after the error branches have returned, so a search that fails keeps the
        // old rows.
        this.TargetResultDataContext.Clear();

        List<ChangeSetDTO> inputChangeSets = resultsInput.SelectedChangesetsList;
        List<TargetInputDetails> targets = resultsInput.TargetList;
        List<string> expiredRepositories = resultsInput.ExpiredRepositories;
        // With no result, every target gets a row with no matches. For example, three ticked
        // change sets and two targets give two rows, each with an empty match list and a count of
        // 3.
        if (results == null || results.Count < 1)
        {
          if (targets != null)
          {
            foreach (TargetInputDetails targetItem in targets)
            {
              TargetListViewItem listViewItem;
              if (expiredRepositories != null && expiredRepositories.Contains(targetItem.RepositoryUrl))
              {
                // A count of -1 tells TargetListViewItem that the repository's login expired. In
                // every other case the count is the number of ticked change sets.
                listViewItem = new TargetListViewItem(targetItem, new List<ChangeSetMatch>(), -1);
              }
              else
              {
                listViewItem = new TargetListViewItem(targetItem, new List<ChangeSetMatch>(), inputChangeSets != null ? inputChangeSets.Count : 0);
              }
              this.TargetResultDataContext.Add(listViewItem);
            }
          }
          // Returns before the per-repository loop. The finally block still refreshes the count
          // message.
          return;
        }

        //For each changeset input, look for matches for each of the inputs.
        try
        {
          // Only repositories that have a key in the result get rows here. A target whose
          // repository has no key gets no row in this branch.
          foreach (string repositoryUri in results.Keys)
          {
            ScmChangeSetLocationsResult collection = results[repositoryUri];

            // Maps each target item id in this repository, whether workspace, stream, snapshot or
            // baseline, to the matches found in it.
            Dictionary<string, List<ChangeSetMatch>> matchDictionary = new Dictionary<string, List<ChangeSetMatch>>();

            // A repository whose search returned nothing, or failed on login, still shows each of
            // its targets, with an empty match list.
            if (collection == null || collection.Entries == null)
            {
              if (targets != null)
              {
                foreach (TargetInputDetails targetItem in targets)
                {
                  // Repository URLs are compared as exact strings, so a target's URL must match
                  // the result key exactly.
                  if (targetItem.RepositoryUrl.Equals(repositoryUri))
                  {
                    TargetListViewItem listViewItem;
                    if (expiredRepositories != null && expiredRepositories.Contains(targetItem.RepositoryUrl))
                    {
                      listViewItem = new TargetListViewItem(targetItem, new List<ChangeSetMatch>(), -1);
                    }
                    else
                    {
                      listViewItem = new TargetListViewItem(targetItem, new List<ChangeSetMatch>(), inputChangeSets != null ? inputChangeSets.Count : 0);
                    }
                    this.TargetResultDataContext.Add(listViewItem);
                  }
                }
              }
            }
            else
            {
              //For each location entry returned contaning the targets, find matches for each of the targets. There could be more than one match for a given selection
              foreach (ScmChangeSetLocationsEntry locationEntry in collection.Entries)
              {
                if (locationEntry.WorkspaceItemIds != null && locationEntry.WorkspaceItemIds.Length != 0)
                {
                  foreach (string workspaceId in locationEntry.WorkspaceItemIds)
                  {
                    // Each location entry lists the targets that hold its change set, and the
                    // entry is turned into matches separately for each listed workspace.
                    List<ChangeSetMatch> matchedItems = GetMatchItemsForLocationEntry(repositoryUri, workspaceId, locationEntry, collection.Entries, inputChangeSets, resultOutput);

                    // When two entries produce a match with the same change set id for one target,
                    // only the first is kept. For example, if entry E1 holds input X directly in
                    // workspace W and entry E2 in W is ported from X, E1 gives a direct match for
                    // X and E2 a ported match for X, so the ported one is dropped if E1 comes
                    // first.
                    if (!matchDictionary.ContainsKey(workspaceId))
                    {
                      matchDictionary.Add(workspaceId, matchedItems);
                    }
                    else
                    {
                      List<ChangeSetMatch> currentMatches = matchDictionary[workspaceId];
                      foreach (ChangeSetMatch match in matchedItems)
                      {
                        if (!Contains(currentMatches, match.ChangeSetId))
                        {
                          currentMatches.Add(match);
                        }
                      }
                    }
                  }
                }
                // Snapshots that hold the entry's change set are merged in the same way as
                // workspaces.
                if (locationEntry.SnapshotItemIds != null && locationEntry.SnapshotItemIds.Length != 0)
                {
                  foreach (string snapId in locationEntry.SnapshotItemIds)
                  {
                    List<ChangeSetMatch> matchedItems = GetMatchItemsForLocationEntry(repositoryUri, snapId, locationEntry, collection.Entries, inputChangeSets, resultOutput);

                    if (!matchDictionary.ContainsKey(snapId))
                    {
                      matchDictionary.Add(snapId, matchedItems);
                    }
                    else
                    {
                      List<ChangeSetMatch> currentMatches = matchDictionary[snapId];
                      foreach (ChangeSetMatch match in matchedItems)
                      {
                        if (!Contains(currentMatches, match.ChangeSetId))
                        {
                          currentMatches.Add(match);
                        }
                      }
                    }
                  }
                }
                // Baseline ids exist only on the Entry3 form of the location entry, so other
                // entries add no baseline matches.
                if (locationEntry is ScmChangeSetLocationsEntry3)
                {
                  ScmChangeSetLocationsEntry3 locationEntry3 = locationEntry as ScmChangeSetLocationsEntry3;
                  if (locationEntry3.BaselineItemIds != null && locationEntry3.BaselineItemIds.Length != 0)
                  {
                    foreach (string snapId in locationEntry3.BaselineItemIds)
                    {
                      List<ChangeSetMatch> matchedItems = GetMatchItemsForLocationEntry(repositoryUri, snapId, locationEntry3, collection.Entries, inputChangeSets, resultOutput);

                      if (!matchDictionary.ContainsKey(snapId))
                      {
                        matchDictionary.Add(snapId, matchedItems);
                      }
                      else
                      {
                        List<ChangeSetMatch> currentMatches = matchDictionary[snapId];
                        foreach (ChangeSetMatch match in matchedItems)
                        {
                          if (!Contains(currentMatches, match.ChangeSetId))
                          {
                            currentMatches.Add(match);
                          }
                        }
                      }
                    }
                  }
                }
              }
              // Builds one row per target of this repository. A target that no entry named gets a
              // row with no matches.
              if (targets != null)
              {
                foreach (TargetInputDetails targetItem in targets)
                {
                  if (targetItem.RepositoryUrl.Equals(repositoryUri))
                  {
                    List<ChangeSetDTO> targetDirectMatches = new List<ChangeSetDTO>();
                    List<ChangeSetMatch> targetTotalMatches = new List<ChangeSetMatch>();
                    // A match is shown only if its change set is a ticked input or was found in
                    // the detail cache. Direct matches are input change sets found in the target.
                    if (matchDictionary.ContainsKey(targetItem.ItemId) == true)
                    {
                      List<ChangeSetMatch> items = matchDictionary[targetItem.ItemId];
                      if (null != items)
                      {
                        if (items.Count > 0 && null != inputChangeSets)
                        {
                          foreach (ChangeSetMatch match in items)
                          {
                            ChangeSetMatch currentMatch = match;
                            //search input changeset for current match
                            ChangeSetDTO changesetDto = inputChangeSets.Find(csdto => csdto.ItemId == currentMatch.ChangeSetId);
                            if (changesetDto != null)
                            {
                              //set changeset match's details
                              currentMatch.ChangeSetDetail = new ChangeSetDisplayItem(changesetDto);
                              targetTotalMatches.Add(currentMatch);
                              targetDirectMatches.Add(changesetDto);
                            }
                            else if (resultOutput.ChangeSetDtoCache.ContainsKey(repositoryUri))
                            {
                              Dictionary<string, ChangeSetSyncDTO> changeset = resultOutput.ChangeSetDtoCache[repositoryUri];
                              if (null != changeset && changeset.ContainsKey(currentMatch.ChangeSetId))
                              {
                                ChangeSetSyncDTO item = changeset[currentMatch.ChangeSetId];
                                if (null != item)
                                {
                                  // The display item is built from the cached fields: change set
                                  // id, author id and name, component id and name, comment and
                                  // last change date.
                                  currentMatch.ChangeSetDetail = new ChangeSetDisplayItem(item.ChangeSetItemId, item.AuthorContributorItemId, item.AuthorContributorName, item.ComponentItemId, item.ComponentName, item.ChangeSetComment, item.LastChangeDate);
                                  targetTotalMatches.Add(currentMatch);
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                    TargetListViewItem listViewItem;
                    if (expiredRepositories != null && expiredRepositories.Contains(targetItem.RepositoryUrl))
                    {
                      // The expired mark is used even when matches were found, so the row shows
                      // the repository's expired state.
                      listViewItem = new TargetListViewItem(targetItem, targetTotalMatches, -1);
                    }
                    else
                    {
                      listViewItem = new TargetListViewItem(targetItem, targetTotalMatches, inputChangeSets != null ? inputChangeSets.Count : 0);
                    }
                    this.TargetResultDataContext.Add(listViewItem);
                  }
                }
              }
            }
          }
        }
        catch (Exception e)
        {
          // A failure while building rows is only traced. Rows added before it stay, and rows
          // after it are missing.
          RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, @"Error in LocateChangeSetControl: GetResultsForTargetAndDisplay" + e.Message);
        }
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetResultsForTargetAndDisplay");
      }
      finally
      {
        // Runs on every path, so the progress message is always replaced by the row count.
        SetTargetMsg();
      }
    }

    /// <summary>
    /// Returns the matches that a single location entry contributes to one target. An entry with no
    /// port info is a direct match on its own change set. An entry with port info adds a direct
    /// match when its own change set is an input. It adds a ported match when the entry that its
    /// SourcePortId points to is an input. The ported match keeps the target-side change set as
    /// SourceChangeSetForPort.
    /// </summary>
    private List<ChangeSetMatch> GetMatchItemsForLocationEntry(string repositoryUrl, string workspaceItemId, ScmChangeSetLocationsEntry currentLocationEntry, ScmChangeSetLocationsEntry[] allLocationEntries, List<ChangeSetDTO> inputChangeSets, ResultOutputHolder resultOutput)
    {
      ScmPortInfo portInfo = null;
      // Capacity two because an entry gives at most two matches: a direct one and a ported one.
      List<ChangeSetMatch> changeSetMatches = new List<ChangeSetMatch>(2);

      //In the entry returned by the server, is there a portinfo
      if (currentLocationEntry is ScmChangeSetLocationsEntry2)
      {
        ScmChangeSetLocationsEntry2 locationEntry2 = currentLocationEntry as ScmChangeSetLocationsEntry2;
        if (locationEntry2.PortInfo != null)
        {
          portInfo = locationEntry2.PortInfo;
        }
      }

      //If there is no portInfo, then this is a direct change and localRoot folder is empty. Just return hte changesetId
      if (portInfo == null)
      {
        // The direct match is returned whether or not its change set is an input. The completion
        // keeps it only if it is an input or found in the detail cache.
        changeSetMatches.Add(new ChangeSetMatch(currentLocationEntry.ChangeSetItemId, true, null));
        return changeSetMatches;
      }

      //If the inputChangeset match's the current Sourcechangeset from port info
      if (InputContainsChangeSetWithId(currentLocationEntry.ChangeSetItemId, inputChangeSets))
      {
        // A change set that is both ported and an input still counts as direct.
        changeSetMatches.Add(new ChangeSetMatch(currentLocationEntry.ChangeSetItemId, true, portInfo));
      }

      //If there is port info, then look for the input (source) changeset
      ScmChangeSetLocationsEntry linkedMatchedEntry = FindLinkedChangeSetInResult(portInfo, allLocationEntries);
      if (linkedMatchedEntry != null && InputContainsChangeSetWithId(linkedMatchedEntry.ChangeSetItemId, inputChangeSets))
      {
        // The ported match uses the source change set's id, so it is listed under the input that
        // was ported, with IsDirect false and the port ids filled in.
        ChangeSetMatch mitem = new ChangeSetMatch(linkedMatchedEntry.ChangeSetItemId, false, portInfo);
        // This looks up the entry's own change set, which is the copy in the target. It is not the
        // linked source change set.
        ChangeSetDTO parentChangeSetDto = inputChangeSets.Find(csdto => csdto.ItemId == currentLocationEntry.ChangeSetItemId);
        //search input changeset for current match
        if (parentChangeSetDto != null)
        {
          mitem.SourceChangeSetForPort = new ChangeSetDisplayItem(parentChangeSetDto);
        }
        else
        {
          // Reached only for change sets that are not inputs. CacheChangeDetails stores exactly
          // those, by repository.
          Dictionary<string, ChangeSetSyncDTO> changeset = resultOutput.ChangeSetDtoCache[repositoryUrl];
          if (null != changeset && changeset.ContainsKey(currentLocationEntry.ChangeSetItemId))
          {
            ChangeSetSyncDTO item = changeset[currentLocationEntry.ChangeSetItemId];
            if (null != item)
            {
              ChangeSetDisplayItem display = new ChangeSetDisplayItem(item.ChangeSetItemId, item.AuthorContributorItemId, item.AuthorContributorName, item.ComponentItemId, item.ComponentName, item.ChangeSetComment, item.LastChangeDate);
              TargetInputDetails targetDetails = null;
              if (workspaceItemId != null)
              {
                // Searches the live target list rather than the search input, so a target removed
                // since the search began is not found and the display item then has no workspace.
                foreach (TargetInputDetails tid in this.currentTargetsDisplayed)
                {
                  if (workspaceItemId.Equals(tid.ItemId))
                  {
                    targetDetails = tid;
                    break;
                  }
                }
              }
              if (targetDetails != null)
              {
                // Ties the ported copy to the target it was found in, so the result view can show
                // where it lives.
                display.Workspace = new WorkspaceWrapper(targetDetails.RepositoryUrl, targetDetails.ItemId, targetDetails.Label, null, null, targetDetails.TargetInputType == ResultTreeItemType.STREAM);
              }
              mitem.SourceChangeSetForPort = display;
            }
          }
        }
        changeSetMatches.Add(mitem);
      }

      return changeSetMatches;
    }

    /// <summary>
    /// Linear search by item id. A null or empty input list gives false.
    /// </summary>
    private static bool InputContainsChangeSetWithId(string changeSetId, List<ChangeSetDTO> changeSetsList)
    {
      if (changeSetsList == null || changeSetsList.Count < 1)
      {
        return false;
      }
      foreach (ChangeSetDTO changesetDto in changeSetsList)
      {
        if (changesetDto.ItemId.Equals(changeSetId))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Compares the given id against each entry's change set id and returns the first entry that
    /// matches.
    /// </summary>
    private static bool ResultContainsLinkedLocation(string changeSetId, ScmChangeSetLocationsEntry[] allLocationEntries, out ScmChangeSetLocationsEntry match)
    {
      match = null;
      // A null or empty entry array returns false with match set to null.
      if (allLocationEntries == null || allLocationEntries.Length < 1)
      {
        return false;
      }

      foreach (ScmChangeSetLocationsEntry entry in allLocationEntries)
      {
        // using change set ids directly does not work here.
        // => Use port id if it has been set.
        if (entry.ChangeSetItemId.Equals(changeSetId))
        {
          match = entry;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Find the linked entry in the result
    /// </summary>
    private static ScmChangeSetLocationsEntry FindLinkedChangeSetInResult(ScmPortInfo portInfo, ScmChangeSetLocationsEntry[] allLocationEntries)
    {
      if (portInfo == null || allLocationEntries == null || allLocationEntries.Length < 1)
      {
        return null;
      }

      // is the source port in the result?
      ScmChangeSetLocationsEntry entry;
      // The source port id is matched against change set ids of the other entries in the same
      // result.
      bool found = ResultContainsLinkedLocation(portInfo.SourcePortId, allLocationEntries, out entry);

      // A miss returns null, and the caller then adds no ported match.
      return found ? entry : null;
    }

    /// <summary>
    /// Builds, per repository URL, a map from change set id to details for the change sets the
    /// search found that were not inputs, and stores it on the output. A repository with no such
    /// change sets gets no key in the map.
    /// </summary>
    private void CacheChangeDetails(ResultsInputHolder input, ResultOutputHolder output, IProgressMonitor monitor)
    {
      Dictionary<string, ScmChangeSetLocationsResult> results = output.Result;
      // Ten units in total, with five given to each repository's detail fetch.
      monitor.BeginWork(FilesystemClientResourceUtil.OperationIsInProgress, 10);
      try
      {
        Dictionary<string, Dictionary<string, ChangeSetSyncDTO>> changesetCache = new Dictionary<string, Dictionary<string, ChangeSetSyncDTO>>(results.Count);
        //Get all the changesets that are already with client and put into input changeset list
        List<ChangeSetDTO> inputChangeSets = input.SelectedChangesetsList;

        // Input ids go into a hash set for quick lookup, and duplicate inputs add nothing.
        HashSet<string> inputChangeSetHash = new HashSet<string>();
        foreach (ChangeSetDTO item in inputChangeSets)
        {
          if (!inputChangeSetHash.Contains(item.ItemId))
          {
            inputChangeSetHash.Add(item.ItemId);
          }
        }

        foreach (string repositoryUri in results.Keys)
        {
          List<string> changeSets = new List<string>();
          ScmChangeSetLocationsResult locations = results[repositoryUri];
          ScmChangeSetLocationsEntry[] entries = locations != null ? locations.Entries : null;
          if (entries != null)
          {
            foreach (ScmChangeSetLocationsEntry locationEntry in entries)
            {
              string changeSetItemId = locationEntry.ChangeSetItemId;
              // Input change sets already carry full DTOs. Only change sets that the search found
              // beyond the inputs are fetched, and each only once per repository.
              if (!inputChangeSetHash.Contains(changeSetItemId) && !changeSets.Contains(changeSetItemId))
              {
                changeSets.Add(changeSetItemId);
              }
            }
          }
          if (changeSets.Count > 0)
          {
            Dictionary<string, ChangeSetSyncDTO> resultMap = new Dictionary<string, ChangeSetSyncDTO>(changeSets.Count);
            // One detail request per repository, for all its non-input change sets at once.
            ChangeSetSyncDTO[] foundResult = GetChangeSetDtos(repositoryUri, changeSets.ToArray(), new SubProgressMonitor(monitor, 5));
            // The server may return a change set more than once, so only the first copy is kept.
            foreach (ChangeSetSyncDTO csChangeSetSyncDto in foundResult)
            {
              if (!resultMap.ContainsKey(csChangeSetSyncDto.ChangeSetItemId))
              {
                resultMap.Add(csChangeSetSyncDto.ChangeSetItemId, csChangeSetSyncDto);
              }
            }
            changesetCache.Add(repositoryUri, resultMap);
          }
        }
        output.ChangeSetDtoCache = changesetCache;
      }
      finally
      {
        monitor.Done();
      }
    }

    /// <summary>
    /// Fetches change set details for the given ids in one request, with includeChanges and
    /// includeFoldersInChangeLists both false. The monitor passed in is marked done in finally.
    /// </summary>
    private ChangeSetSyncDTO[] GetChangeSetDtos(string repositoryUrl, string[] changeSetIds, IProgressMonitor monitor)
    {
      try
      {
        com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets changesetParms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets
        {
          changeSetItemIds = changeSetIds,
          repositoryUrl = repositoryUrl,
          settings = new ParmsResolveChangeSet { includeChanges = false, includeFoldersInChangeLists = false }
        };
        ChangeSetSyncDTO[] result = FilesystemClient.DefaultInstance.GetChangeSetDTOs(changesetParms, monitor);
        return result;
      }
      finally
      {
        monitor.Done();
      }
    }

    /// <summary>
    /// Linear search of the matches by change set id. A null or empty list gives false.
    /// </summary>
    private static bool Contains(List<ChangeSetMatch> collection, string changeSetId)
    {
      if (collection == null || collection.Count == 0)
      {
        return false;
      }
      foreach (ChangeSetMatch item in collection)
      {
        if (item.ChangeSetId.Equals(changeSetId))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Marks each target whose id is on the inaccessible list by adding a space and the
    /// inaccessible resource text to its label and setting ItemHasErrors. The target objects change
    /// in place, and no row is rebuilt here.
    /// </summary>
    private void ShowErrorsinResult(ResultsInputHolder resultsInput)
    {
      List<TargetInputDetails> targetInput = resultsInput.TargetList;
      if (targetInput != null)
      {
        foreach (TargetInputDetails item in targetInput)
        {
          // The suffix is added only once, so repeated denials do not stack labels.
          if (inaccessibleTargetIdsList.Contains(item.ItemId) && !item.Label.Contains(FilesystemClientResourceUtil.Inaccessible))
          {
            item.Label = string.Format("{0} {1}", item.Label, FilesystemClientResourceUtil.Inaccessible);
            item.ItemHasErrors = true;
          }
        }
      }
    }
    #endregion

    #region Get Streams for Project Areas and Team Areas

    /// <summary>
    /// Starts a background fetch of the streams of the given project areas. Its completion adds the
    /// streams as targets and searches.
    /// </summary>
    private void GetStreamsandAddToTargetListView(List<ProjectAreaWorkingCopy> projectAreas)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetStreamsandAddToTargetListView");
      // The target message shows progress until the completion's search replaces it.
      SetTargetMsg(FilesystemClientResourceUtil.OperationIsInProgress);
      OperationRunner<List<ProjectAreaWorkingCopy>, List<StreamWorkingCopy>> runner = new OperationRunner<List<ProjectAreaWorkingCopy>, List<StreamWorkingCopy>>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress)) { IsBlocking = false };
      runner.Run(new OperationRunner<List<ProjectAreaWorkingCopy>, List<StreamWorkingCopy>>.RunWithProgress(GetSreamsForTargetOperation), projectAreas, new OperationRunner<List<ProjectAreaWorkingCopy>, List<StreamWorkingCopy>>.RunCompleted(GetSreamsForTargetOperationDisplayCompleted));
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetStreamsandAddToTargetListView");
    }

    /// <summary>
    /// Fetches the streams of each project area, one request per area, and concatenates them. An
    /// empty or null list returns null.
    /// </summary>
    private List<StreamWorkingCopy> GetSreamsForTargetOperation(List<ProjectAreaWorkingCopy> projectAreas, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
      try
      {
        List<StreamWorkingCopy> streamList = new List<StreamWorkingCopy>();
        if (projectAreas != null && projectAreas.Count > 0)
        {
          foreach (ProjectAreaWorkingCopy projectAreaWorkingCopy in projectAreas)
          {
            streamList.AddRange(FilesystemClient.DefaultInstance.GetStreamsForProjectArea(projectAreaWorkingCopy, new SubProgressMonitor(monitor, 100)));
          }
          return streamList;
        }
      }
      finally
      {
        monitor.Done();
      }
      return null;
    }

    /// <summary>
    /// Adds each fetched stream as a target unless its item id is already listed, then runs one
    /// search if any targets exist. Cancel, error or a null result add nothing.
    /// </summary>
    private void GetSreamsForTargetOperationDisplayCompleted(List<ProjectAreaWorkingCopy> projectAreas, List<StreamWorkingCopy> result, bool isCancelled, Exception error)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetSreamsForTargetOperationDisplayCompleted");
      if (isCancelled)
      {
        return;
      }
      if (error != null)
      {
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, error.Message);
        return;
      }
      try
      {
        if (result == null)
        {
          return;
        }
        foreach (StreamWorkingCopy streamWorkingCopy in result)
        {
          // The repository URL comes from each stream's own repository connection, and the owner
          // is passed along with the stream's name and stream flag.
          TargetInputDetails targetInputDetails = new TargetInputDetails(new BasicWorkspaceDetails(streamWorkingCopy.DTO.ItemId, streamWorkingCopy.Repository.ConnectionInfo.RepositoryURI, streamWorkingCopy.DTO.Name, streamWorkingCopy.DTO.Stream, streamWorkingCopy.DTO.Owner));
          if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == streamWorkingCopy.DTO.ItemId))
          {
            currentTargetsDisplayed.Add(targetInputDetails);
          }
        }
        if (currentTargetsDisplayed.Count > 0)
        {
          // A single search runs after all streams are added.
          GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }
      }
      catch (Exception e)
      {
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, @"Error in LocateChangeSetControl: GetSreamsForTargetOperationDisplayCompleted" + e.Message);
      }
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetSreamsForTargetOperationDisplayCompleted");
    }
    #endregion

    #region Get Streams for Team Areas

    /// <summary>
    /// Starts a background search for the streams of a dropped team area. Its completion adds them
    /// as targets and searches.
    /// </summary>
    private void GetStreamsOfTAandAddToTargetListView(TeamAreaDragObject teamAreaDragObject)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetStreamsOfTAandAddToTargetListView");
      SetTargetMsg(FilesystemClientResourceUtil.OperationIsInProgress);
      OperationRunner<TeamAreaDragObject, List<WorkspaceListItemDTO>> runner = new OperationRunner<TeamAreaDragObject, List<WorkspaceListItemDTO>>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress)) { IsBlocking = false };
      runner.Run(new OperationRunner<TeamAreaDragObject, List<WorkspaceListItemDTO>>.RunWithProgress(GetSreamsForTATargetOperation), teamAreaDragObject, new OperationRunner<TeamAreaDragObject, List<WorkspaceListItemDTO>>.RunCompleted(GetSreamsForTATargetOperationDisplayCompleted));
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetStreamsOfTAandAddToTargetListView");
    }

    /// <summary>
    /// Asks the repository for streams whose names match the dropped area's name, with owner
    /// matching on, then keeps only streams whose owner id equals the dropped item's id.
    /// </summary>
    private List<WorkspaceListItemDTO> GetSreamsForTATargetOperation(TeamAreaDragObject teamAreaDragObject, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 100);
      try
      {
        ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(teamAreaDragObject.RepositoryURL);
        com.ibm.team.scm.service.rest.IScmRestService scmRestService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<com.ibm.team.scm.service.rest.IScmRestService>();

        ParmsGetWorkspacesByName parms = new ParmsGetWorkspacesByName
        {
          matchStreams = true,
          matchWorkspaces = false,
          nameFilter = teamAreaDragObject.Name,
          matchOwners = true
        };
        // The name query gets 50 of the 100 units, and 50 more are marked done after it returns.
        WorkspaceListDTO workspacesListDTO = scmRestService.getWorkspacesByName(parms, new SubProgressMonitor(monitor, 50));
        monitor.Worked(50);

        string targetProjectAreaId = teamAreaDragObject.ItemId;
        List<WorkspaceListItemDTO> resultList = new List<WorkspaceListItemDTO>();
        if (workspacesListDTO != null && workspacesListDTO.Items != null)
        {
          foreach (WorkspaceListItemDTO itemDto in workspacesListDTO.Items)
          {
            if (null != itemDto && null != itemDto.Workspace)
            {
              if (null != itemDto.Workspace.Owner)
              {
                if (null != itemDto.Workspace.Owner.ItemId)
                {
                  // Only streams owned by the dropped area's item id are kept. The name filter
                  // alone may match streams of other owners.
                  if (itemDto.Workspace.Owner.ItemId.Equals(targetProjectAreaId))
                  {
                    resultList.Add(itemDto);
                  }
                }
              }
            }
          }
        }
        return resultList;
      }
      finally
      {
        monitor.Done();
      }
    }

    private void GetSreamsForTATargetOperationDisplayCompleted(TeamAreaDragObject teamAreaDragObject, List<WorkspaceListItemDTO> result, bool isCanceled, Exception exception)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetSreamsForTATargetOperationDisplayCompleted");
      if (isCanceled)
      {
        return;
      }
      if (exception != null)
      {
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, exception.Message);
        return;
      }
      try
      {
        if (result == null)
        {
          return;
        }
        // Every stream from this drop gets the repository URL of the dropped area.
        string repositoryid = teamAreaDragObject.RepositoryURL;
        foreach (WorkspaceListItemDTO itemDto in result)
        {
          TargetInputDetails targetInputDetails = new TargetInputDetails(new BasicWorkspaceDetails(itemDto.Workspace.ItemId, repositoryid, itemDto.Workspace.Name, itemDto.Workspace.Stream, itemDto.Workspace.Owner));
          if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == itemDto.Workspace.ItemId))
          {
            currentTargetsDisplayed.Add(targetInputDetails);
          }
        }
        // The search runs if any targets exist at all, even when every stream was already listed.
        if (currentTargetsDisplayed.Count > 0)
        {
          GetResultsForTargetAndDisplay(currentTargetsDisplayed);
        }
        else
        {
          // With no targets, only the message is reset, since no search will replace the progress
          // text.
          SetTargetMsg();
        }
      }
      catch (Exception e)
      {
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, @"Error in LocateChangeSetControl: GetSreamsForTATargetOperationDisplayCompleted" + e.Message);
      }
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetSreamsForTATargetOperationDisplayCompleted");
    }
    #endregion

    #region Get Build Snapshot for BuildResult and add to Target ListView
    /// <summary>
    /// Starts a background lookup of the snapshot of a dropped build result. Its completion adds
    /// the snapshot as a target and searches.
    /// </summary>
    private void GetBuildSnapshotandAddToTargetView(BuildResultDragObject buildResultDragObject)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetBuildSnapshotandAddToTargetView");
      SetTargetMsg(FilesystemClientResourceUtil.OperationIsInProgress);
      OperationRunner<BuildResultDragObject, com.ibm.team.build.client.wrappers.BuildSnapshotWrapper> runner = new OperationRunner<BuildResultDragObject, com.ibm.team.build.client.wrappers.BuildSnapshotWrapper>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress)){IsBlocking=false};
      runner.Run(new OperationRunner<BuildResultDragObject, com.ibm.team.build.client.wrappers.BuildSnapshotWrapper>.RunWithProgress(GetSnapshotForBRTargetOperation), buildResultDragObject, new OperationRunner<BuildResultDragObject, com.ibm.team.build.client.wrappers.BuildSnapshotWrapper>.RunCompleted(GetSnapshotForBRTargetOperationDisplayCompleted));
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Exiting GetBuildSnapshotandAddToTargetView");
    }

    /// <summary>
    /// Asks for the build results of the dropped build definition filtered to the dropped item id,
    /// then fetches the snapshot wrapper by that result's contributions item id. Returns null if
    /// not exactly one result comes back or the id is empty.
    /// </summary>
    private com.ibm.team.build.client.wrappers.BuildSnapshotWrapper GetSnapshotForBRTargetOperation(BuildResultDragObject argument, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 100);
      try
      {
        ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(argument.RepositoryURL);
        string buildResultId = null;
        var buildResultWrapper = com.ibm.team.build.client.BuildClient.GetBuildResults(repository, argument.BuildDefinitonItemId, new[] { argument.ItemId }, null);
        // A snapshot is looked up only when exactly one build result is returned.
        if (buildResultWrapper != null && buildResultWrapper.Count == 1)
        {
          buildResultId = buildResultWrapper[0].BuildResultContributionsItemId;
        }

        monitor.Worked(50);
        //Get Snapshot and add to the target
        if (!string.IsNullOrEmpty(buildResultId))
        {
          return com.ibm.team.build.client.BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repository, buildResultId);
        }
        return null;
      }
      finally
      {
        monitor.Done();
      }
    }

    /// <summary>
    /// Adds the build's snapshot as a target and searches. Cancel does nothing, while an error or a
    /// null result only resets the target message.
    /// </summary>
    private void GetSnapshotForBRTargetOperationDisplayCompleted(BuildResultDragObject argument, com.ibm.team.build.client.wrappers.BuildSnapshotWrapper result, bool isCanceled, Exception exception)
    {
      RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "LocateChangeSetControl: Entering GetSnapshotForBRTargetOperationDisplayCompleted");
      if (isCanceled)
      {
        return;
      }
      if (exception != null)
      {
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, exception.Message);
        SetTargetMsg();
        return;
      }
      if (result == null)
      {
        SetTargetMsg();
        return;
      }
      // The drop's description is passed along with the snapshot wrapper when the target is built.
      TargetInputDetails targetItem = new TargetInputDetails(result, argument.Description);
      if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
      {
        currentTargetsDisplayed.Add(targetItem);
      }
      // The search runs even when the snapshot was already a target.
      GetResultsForTargetAndDisplay(currentTargetsDisplayed);
    }
    #endregion

    #region Show ResultView
    /// <summary>
    /// Opens a result page in the search view for the selected rows. Rows whose repository is not
    /// connected are left out, and the page gets the change sets of the last search and the data of
    /// every root work item. Nothing happens without a selection or a search view.
    /// </summary>
    private void ShowResultDetails_Click(object sender, RoutedEventArgs e)
    {
      if (this.TargetDisplayListBox.SelectedItems != null && TargetDisplayListBox.SelectedItems.Count > 0)
      {
        SearchView searchView = this.Searchview;
        if (searchView != null)
        {
          LocateChangeSetResultView locateChangesetData = new LocateChangeSetResultView(searchView);
          searchView.SetActivePage(locateChangesetData);
          List<TargetListViewItem> results = new List<TargetListViewItem>();
          foreach (object item in TargetDisplayListBox.SelectedItems)
          {
            // Targets in a disconnected repository are left out of the result view.
            if (item is TargetListViewItem && ((TargetListViewItem)item).IsRepositoryConnected)
            {
              results.Add(item as TargetListViewItem);
            }
          }
          // The first argument is passed as is. The change sets are those captured when the last
          // search began.
          searchView.ShowResults(new LCSResultViewSearchData("LCS", results, this.currentCheckedChangeSets, GetChangeSetHierarchyfromTreeItems()));
        }
      }
    }
    #endregion

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The primary selected item decides the final enabled state.
      object o = TargetDisplayListBox.SelectedItem;
      // Convert.ToBoolean gives true for any non-zero selection count. It is then overridden for
      // the focused item when that item is inaccessible.
      ShowResultDetails.IsEnabled=Convert.ToBoolean(TargetDisplayListBox.SelectedItems.Count);
      // The loop only finds the primary selection among the items, so with several selected only
      // that one's accessibility is checked.
      for (int index = 0; index < TargetDisplayListBox.Items.Count; index++)
      {
        TargetListViewItem item = TargetDisplayListBox.Items[index] as TargetListViewItem;
        if (null != item && null != o && o == item)
        {
          if (null != item.WorkspaceObject)
          {
            string wid = item.WorkspaceObject.ItemId;
            if (inaccessibleTargetIdsList != null && inaccessibleTargetIdsList.Contains(wid) == true)
            {
              ShowResultDetails.IsEnabled = false;
            }
            else
            {
              ShowResultDetails.IsEnabled = true;
            }
          }
        }
      }
    }

    #region Get Connected Search view
    /// <summary>
    /// Looks up the source control provider service from the Visual Studio shell's global services
    /// and returns its search view, or null when the service is not available.
    /// </summary>
    private SearchView Searchview
    {
      get
      {
        SccProviderService service = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SccProviderService)) as SccProviderService;
        if (null != service)
        {
          return service.GetSearchView();
        }
        return null;
      }
    }
    #endregion 
 
    #region Drag and Drop
    //==============================================
    // Begin of Target StackPanel and ListView Drag and Drop Controls
    //==============================================

    private void TargetDisplayListBox_DragEnter(object sender, DragEventArgs e)
    {
      // Drags without the custom format, or whose source element is the list itself, get no drop
      // effect.
      if (!e.Data.GetDataPresent("RTCDragDataFormat") ||
      sender == e.Source)
      {
        e.Effects = DragDropEffects.None;
      }
    }

    private void TargetDisplayListBox_DragOver(object sender, DragEventArgs e)
    {
      // Only drags that carry the custom format are marked handled. The effects are not changed
      // here.
      if (e.Data.GetDataPresent("RTCDragDataFormat"))
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// Handles each dropped object by type. Project areas and repositories lead to stream fetches,
    /// team areas to a name-based stream search, build results to a snapshot lookup, and
    /// workspaces, streams, baselines and snapshots are added directly. Each object starts its own
    /// search or fetch.
    /// </summary>
    private void TargetDisplayListBox_Drop(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent("RTCDragDataFormat"))
      {
        object[] dragObjects = null;
        // A drop carries either an array of drag objects or a single one. Both are handled as an
        // array.
        if (e.Data.GetData("RTCDragDataFormat") is object[])
        {
          dragObjects = e.Data.GetData("RTCDragDataFormat") as object[];
        }
        else if (e.Data.GetData("RTCDragDataFormat") is RTCDragObject)
        {
          dragObjects = new object[1];
          dragObjects[0] = e.Data.GetData("RTCDragDataFormat");
        }

        if (dragObjects != null)
        {
          foreach (object dragObject in dragObjects)
          {
            if (dragObject is ProjectAreaDragObject)
            {
              ProjectAreaDragObject projectAreaDragobject = (dragObject as ProjectAreaDragObject);
              ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(projectAreaDragobject.RepositoryURL);
              // Project areas are resolved only in logged-in repositories. Otherwise the drop is
              // ignored.
              if (repo != null && repo.State == TeamRepositoryState.STATE_LOGGED_IN)
              {
                List<ProjectAreaWorkingCopy> projectAreaWorkingCopyList = ProcessClient.GetInstance().GetConnectedProjectAreas(repo, true);
                if (projectAreaWorkingCopyList != null)
                {
                  foreach (ProjectAreaWorkingCopy projectAreaWorkingCopy in projectAreaWorkingCopyList)
                  {
                    if (projectAreaWorkingCopy.DTO != null && projectAreaWorkingCopy.DTO.ItemId != null)
                    {
                      // Only the connected project area with the dropped item id is used, and the
                      // search stops at the first match.
                      if (projectAreaWorkingCopy.DTO.ItemId.Equals(projectAreaDragobject.ItemId))
                      {
                        GetStreamsandAddToTargetListView(new List<ProjectAreaWorkingCopy>() { projectAreaWorkingCopy });
                        break;
                      }
                    }
                  }
                }
              }
            }
            else if (dragObject is RepositoryDragObject)
            {
              RepositoryDragObject repoDragobject = (dragObject as RepositoryDragObject);
              ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoDragobject.RepositoryURL);
              if (repo != null && repo.State == TeamRepositoryState.STATE_LOGGED_IN)
              {
                List<ProjectAreaWorkingCopy> projectAreaWorkingCopyList = ProcessClient.GetInstance().GetConnectedProjectAreas(repo, true);
                if (projectAreaWorkingCopyList != null)
                {
                  // Dropping a repository fetches the streams of every connected project area in
                  // it.
                  GetStreamsandAddToTargetListView(projectAreaWorkingCopyList);
                }
              }
            }
            else if (dragObject is TeamAreaDragObject)
            {
              GetStreamsOfTAandAddToTargetListView(dragObject as TeamAreaDragObject);
            }
            else if (dragObject is WorkspaceStreamDragObject)
            {
              WorkspaceStreamDragObject workspaceStreamDragobject = (dragObject as WorkspaceStreamDragObject);
              // The drop's Description is used as the target name, and the target may switch the
              // default repository.
              AddToTargetListView(new BasicWorkspaceDetails(workspaceStreamDragobject.ItemId, workspaceStreamDragobject.RepositoryURL, workspaceStreamDragobject.Description, workspaceStreamDragobject.IsStream, null));
            }
            else if (dragObject is BaselineDragObject)
            {
              BaselineDragObject baselineDragObject = (dragObject as BaselineDragObject);
              // Baseline drops whose wrapper is not a BaselineWrapper are ignored.
              if (baselineDragObject.BaselineWrapper is BaselineWrapper)
              {
                AddToTargetListView(baselineDragObject.BaselineWrapper as BaselineWrapper);
              }
            }
            else if (dragObject is BuildResultDragObject)
            {
              GetBuildSnapshotandAddToTargetView(dragObject as BuildResultDragObject);
            }
            else if (dragObject is SnapshotDragObject)
            {
              TargetInputDetails targetItem = new TargetInputDetails(dragObject as SnapshotDragObject);
              if (!currentTargetsDisplayed.Exists(matchItem => matchItem.ItemId == targetItem.ItemId))
              {
                currentTargetsDisplayed.Add(targetItem);
              }
              // Snapshot drops are added inline without going through AddToTargetListView, and
              // each one searches.
              GetResultsForTargetAndDisplay(currentTargetsDisplayed);
            }
          }
        }
        // Marked handled whenever the format was present, even if no object was recognised.
        e.Handled = true;
      }
    }

    private void SourceDisplayTreeView_DragEnter(object sender, DragEventArgs e)
    {
      if (!e.Data.GetDataPresent("RTCDragDataFormat") ||
      sender == e.Source)
      {
        e.Effects = DragDropEffects.None;
      }
    }

    private void SourceDisplayTreeView_DragOver(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent("RTCDragDataFormat"))
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// Handles dropped work items, change sets and work item queries. Work items and change sets
    /// are gathered so that one fetch per kind serves the whole drop, while each query starts its
    /// own run.
    /// </summary>
    private void SourceDisplayTreeView_Drop(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent("RTCDragDataFormat"))
      {
        object[] dragObjects = null;
        if (e.Data.GetData("RTCDragDataFormat") is object[])
        {
          dragObjects = e.Data.GetData("RTCDragDataFormat") as object[];
        }
        else if (e.Data.GetData("RTCDragDataFormat") is RTCDragObject)
        {
          dragObjects = new object[1];
          dragObjects[0] = e.Data.GetData("RTCDragDataFormat");
        }
        if (dragObjects != null)
        {
          // Dropped work items not yet shown are fetched together.
          List<WorkItemWrapper> results = new List<WorkItemWrapper>();
          List<ChangeSetData> changeSetResult = new List<ChangeSetData>();
          foreach (object dragObject in dragObjects)
          {
            if (dragObject is WorkItemDragObject)
            {
              WorkItemDragObject workitemDragObject = (dragObject as WorkItemDragObject);
              // A work item that is already shown as a root is not requested again. Dropped change
              // sets are always requested.
              if (currentRootWorkItemsDisplayed.Contains(workitemDragObject.ItemId) == false)
              {
                results.Add(new WorkItemWrapper(workitemDragObject.RepositoryURL, workitemDragObject.ItemId, workitemDragObject.Id));
              }
            }
            else if (dragObject is ChangeSetDragObject)
            {
              ChangeSetDragObject cs = (dragObject as ChangeSetDragObject);
              // Each dropped change set keeps its own repository URL, so change sets from several
              // repositories are grouped in the fetch.
              changeSetResult.Add(new ChangeSetData(cs.RepositoryURL, cs.ItemId));
            }
            else if (dragObject is WorkItemQueryDragObject)
            {
              GetQueryAndDisplay(dragObject as WorkItemQueryDragObject);
            }
          }
          if (results.Count > 0)
          {
            // The two fetches are started one after the other, and each completion adds roots and
            // starts its own search.
            GetChangeSetsForWorkItemsAndDisplay(results);
          }
          if (changeSetResult.Count > 0)
          {
            GetWorkItemsForChangesetAndDisplay(changeSetResult);
          }
        }
        // Marked handled whenever the format was present.
        e.Handled = true;
      }
    }
    //==============================================
    // End of the WorkItem TreeView Custom Control  
    //==============================================

    #endregion

    #region Context Menu methods
    private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      // Marking the event handled suppresses any default menu. A menu is shown only when
      // contributions exist for the selection.
      e.Handled = true;

      // Only a framework element can receive the new menu, so any other sender ends here with the
      // event already handled.
      FrameworkElement uiElement = sender as FrameworkElement;
      if (uiElement == null)
        return;

      Selection wrapperCollection = null;
      List<TargetListViewItem> results = new List<TargetListViewItem>();
      foreach (object item in TargetDisplayListBox.SelectedItems)
      {
        if (item is TargetListViewItem)
        {
          results.Add(item as TargetListViewItem);
        }
      }
      // Turns the selected rows into wrappers, which decide which menu contributions apply.
      GetWrappers(out wrapperCollection, results);
      ContributedMenuItem[] items = ContextMenuHelper.GetContextMenuItemContributions(wrapperCollection);
      // With no contributions, no menu opens, and the menu from an earlier opening stays attached
      // to the element.
      if (items.Length != 0)
      {
        ContextMenu newMenu = new ContextMenu();
        // The items act on a selection built from the rows themselves, while the wrapper selection
        // was used only to find the contributions.
        ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<TargetListViewItem>(this, results), items, newMenu);
        newMenu.IsEnabled = true;
        // The menu is opened here directly, since the default opening was suppressed.
        newMenu.IsOpen = true;
        uiElement.ContextMenu = newMenu;
      }
    }

    /// <summary>
    /// Builds a wrapper for each row by target type: baselines use their stored wrapper, snapshots
    /// are built or fetched with their owner workspace, and streams and workspaces become workspace
    /// wrappers. Rows without a target object are skipped.
    /// </summary>
    private void GetWrappers(out Selection wrapperCollection, List<TargetListViewItem> items)
    {
      wrapperCollection = null;
      // The field is replaced on each menu opening, because GetWrapperFromSnapshot adds to it
      // through the blocking callback.
      wrappers = new List<com.ibm.team.foundation.core.wrappers.Wrapper>(items.Count);
      com.ibm.team.foundation.core.wrappers.Wrapper wrapper = null;

      foreach (TargetListViewItem listItem in items.Where(x => (x.WorkspaceObject != null)))
      {
        TargetInputDetails target = listItem.WorkspaceObject;
        switch (target.TargetInputType)
        {
          case ResultTreeItemType.BASELINE:
            BaselineWrapper baseline = target.Handle as BaselineWrapper;
            if (null != baseline)
            {
              wrappers.Add(baseline);
            }
            break;
          case ResultTreeItemType.BASELINE_SET:
            if (target.Handle is SnapshotListDialogData)
            {
              SnapshotListDialogData snapData = target.Handle as SnapshotListDialogData;
              if (null != snapData)
              {
                ScmSnapshot sdto = snapData.BaselineSet;
                if (null != sdto)
                {
                  ScmWorkspace wdto = sdto.Owner;
                  if (null != wdto)
                  {
                    // The owner workspace is wrapped first because the snapshot wrapper takes it
                    // as an argument.
                    WorkspaceWrapper w = new WorkspaceWrapper(target.RepositoryUrl, wdto.ItemId, wdto.Name, null, null, wdto.Stream);
                    wrapper = new SnapshotWrapper(target.RepositoryUrl, w, sdto);
                    // Snapshot wrappers get this view hint whichever path builds them.
                    wrapper.ViewHint = WrapperViewContext.REFRESH_CONTEXT;
                    wrappers.Add(wrapper);
                  }
                }
              }
            }
            else if (target.Handle is SnapshotDragObject)
            {
              SnapshotDragObject snap = target.Handle as SnapshotDragObject;
              // This runs blocking, so the snapshot wrapper is added to the wrapper list before
              // Selection.Create reads it below.
              new OperationRunner<SnapshotDragObject, ScmSnapshot>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemClientResourceUtil.OperationIsInProgress)) { IsBlocking = true }.Run(new OperationRunner<SnapshotDragObject, ScmSnapshot>.RunWithProgress(GetSnapshotFromSnapshotDragObject), snap, new OperationRunner<SnapshotDragObject, ScmSnapshot>.RunCompleted(GetWrapperFromSnapshot));
            }
            else if (target.Handle is SnapshotWrapper)
            {
              SnapshotWrapper s = target.Handle as SnapshotWrapper;
              // The stored wrapper itself gets the view hint, so the target's handle is changed.
              s.ViewHint = WrapperViewContext.REFRESH_CONTEXT;
              wrappers.Add(s);
            }
            break;
          case ResultTreeItemType.STREAM:
            {
              BasicWorkspaceDetails basicWorkspaceDetails = listItem.WorkspaceObject.Handle as BasicWorkspaceDetails;
              if (null != basicWorkspaceDetails)
              {
                // Stream and workspace rows build the same wrapper, and the stream flag comes from
                // the target details.
                wrapper = new WorkspaceWrapper(basicWorkspaceDetails.repositoryUrl, basicWorkspaceDetails.ItemId, basicWorkspaceDetails.Name, null, null, basicWorkspaceDetails.Stream);
                wrappers.Add(wrapper);
              }
              break;
            }
          case ResultTreeItemType.WORKSPACE:
            {
              BasicWorkspaceDetails basicWorkspaceDetails = listItem.WorkspaceObject.Handle as BasicWorkspaceDetails;
              if (null != basicWorkspaceDetails)
              {
                wrapper = new WorkspaceWrapper(basicWorkspaceDetails.repositoryUrl, basicWorkspaceDetails.ItemId, basicWorkspaceDetails.Name, null, null, basicWorkspaceDetails.Stream);
                wrappers.Add(wrapper);
              }
              break;
            }
        }
      }
      // The selection is created from the field, so it includes any wrapper added by the snapshot
      // callback during the loop.
      wrapperCollection = Selection.Create<com.ibm.team.foundation.core.wrappers.Wrapper>(this, wrappers);
    }

    /// <summary>
    /// Completion of the blocking snapshot fetch. An exception is shown, and when a snapshot with
    /// an owner comes back its wrapper is added to the field the menu is built from.
    /// </summary>
    private void GetWrapperFromSnapshot(SnapshotDragObject argument, ScmSnapshot result, bool isCanceled, Exception exception)
    {
      if (exception != null)
      {
        ExceptionHandler.HandleException(FilesystemClientResourceUtil.LocateChangesetEditorTitle, exception.Message, exception);
      }
      if (result != null && argument != null)
      {
        ScmWorkspace wdto = result.Owner;
        if (null != wdto)
        {
          WorkspaceWrapper w = new WorkspaceWrapper(argument.RepositoryURL, wdto.ItemId, wdto.Name, null, null, wdto.Stream);
          SnapshotWrapper s = new SnapshotWrapper(argument.RepositoryURL, w, result);
          s.ViewHint = WrapperViewContext.REFRESH_CONTEXT;
          // The list can only be null before the first menu opening, since GetWrappers creates it
          // before any fetch.
          if (null != wrappers)
          {
            wrappers.Add(s);
          }
        }
      }
    }

    /// <summary>
    /// Fetches the snapshot of a dropped snapshot by its item id in the drop's repository. Null
    /// input or an unknown repository gives null.
    /// </summary>
    private ScmSnapshot GetSnapshotFromSnapshotDragObject(SnapshotDragObject snapObj, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.LocateChangesetFetchingSnapshots, 100);
      try
      {
        ScmSnapshot snapDto = null;
        if (null != snapObj)
        {
          SnapshotDragObject snapObject = snapObj;
          ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(snapObject.RepositoryURL);
          if (null != repo)
          {
            // The fetch gets 20 of the 100 monitor units.
            snapDto = ScmClient.DefaultInstance.GetSnapshot(repo, snapObject.ItemId, new SubProgressMonitor(monitor, 20));
          }
        }
        return snapDto;
      }
      finally
      {
        monitor.Done();
      }
    }
    #endregion

    #region Helper classes
    /// <summary>
    /// Carries the search input to the background run and back to the completion.
    /// ExpiredRepositories is written by the background run and read by the completion.
    /// </summary>
    private class ResultsInputHolder
    {
      /// <summary>
      /// Defaults to true, and the search also sets it true explicitly.
      /// </summary>
      private bool includePorts = true;

      public List<ChangeSetDTO> SelectedChangesetsList { get; set; }

      public List<TargetInputDetails> TargetList { get; set; }

      public List<string> ExpiredRepositories { get; set; }

      public bool IncludePortsInSearch
      {
        get { return includePorts; }
        set { includePorts = value; }
      }
    }

    /// <summary>
    /// Result is keyed by repository URL. ChangeSetDtoCache is keyed by repository URL, then by
    /// change set id, and holds only change sets that were not inputs.
    /// </summary>
    private class ResultOutputHolder
    {
      public Dictionary<string, ScmChangeSetLocationsResult> Result { get; set; }

      public Dictionary<string, Dictionary<string, ChangeSetSyncDTO>> ChangeSetDtoCache { get; set; }
    }

    /// <summary>
    /// One change set found in one target. For a ported match, ChangeSetId is the source change
    /// set's id and SourceChangeSetForPort shows the copy in the target.
    /// </summary>
    internal class ChangeSetMatch
    {
      public string ChangeSetId { get; private set; }

      public ChangeSetDisplayItem ChangeSetDetail { get; set; }

      /// <summary>
      /// Direct means the target holds the change set itself. The completion sets it through the
      /// constructor, and it stays publicly settable.
      /// </summary>
      public bool IsDirect { get; set; }

      public string OriginalPortId { get; private set; }

      public string SourcePortId { get; private set; }

      public string PortTypeId { get; private set; }

      /// <summary>
      /// Filled only for ported matches, from the input DTO or from the detail cache.
      /// </summary>
      public ChangeSetDisplayItem SourceChangeSetForPort { get; set; }

      public ChangeSetMatch(string changeSetId, bool isDirect, ScmPortInfo portInfo)
      {
        ChangeSetId = changeSetId;
        IsDirect = isDirect;
        // Port ids are filled in only for ported matches. A direct match keeps them null even when
        // port info was supplied.
        if (!isDirect && portInfo != null)
        {
          OriginalPortId = portInfo.OriginalPortId;
          SourcePortId = portInfo.SourcePortId;
          PortTypeId = portInfo.PortTypeId;
        }
      }
    }
    #endregion
  }
}
