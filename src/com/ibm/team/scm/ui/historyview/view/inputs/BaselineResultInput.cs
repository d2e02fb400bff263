/*
 * Supplies the baselines of one component to the history view, either all baselines in the
 * repository or the baseline history of a workspace. Which one is fixed at construction by whether
 * the component wrapper has a workspace wrapper. ComputeHistoryEntries fetches the data through a
 * filesystem REST client, then refills the shared observable collection that the view binds to,
 * newest entry first. In workspace mode it also looks up the contributors who delivered each
 * baseline, so the added-by and date-added columns can be shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.historyview.view.inputs {
  public class BaselineResultInput : IHistoryInput {
    private readonly ObservableCollection<HistoryViewItem> historyEntries;

    public ComponentWrapper componentWrapper { get; private set; }

    /// <summary>
    /// True when the component is not seen through a workspace; the extra columns are then hidden
    /// and the entries come from the repository list instead of the workspace history.
    /// </summary>
    public bool isBaseLinesInRepository { get; private set; }

    public BaselineResultInput(ComponentWrapper componentWrapper) {
      this.componentWrapper = componentWrapper;
      this.isBaseLinesInRepository = componentWrapper.WorkspaceWrapper == null;
      this.historyEntries = new ObservableCollection<HistoryViewItem>();
    }

    #region IHistoryInput members

    public string Description { get; set; }

    public ScmItemHistory MergeHistory {
      get {
        return null;
      }
    }

    /// <summary>
    /// Two inputs are equal only if both are baseline inputs with the same component id, repository
    /// URL and workspace id, where two null workspace ids also count as equal.
    /// </summary>
    public override bool Equals(object obj) {
      IHistoryInput input = obj as IHistoryInput;
      if (input == null) return false;
      if (input is BaselineResultInput) {
        ComponentWrapper thatComponentWrapper = (input as BaselineResultInput).componentWrapper;
        if (thatComponentWrapper == null) return false;
        return componentWrapper.ComponentId.Equals(thatComponentWrapper.ComponentId) && componentWrapper.RepositoryURL.Equals(thatComponentWrapper.RepositoryURL)
            && AreEqual(componentWrapper.WorkspaceId, thatComponentWrapper.WorkspaceId);
      }
      return false;
    }

    public bool ShowDescriptionColumn {
      get {
        return true;
      }
    }

    public bool ShowAddedByColumn {
      get {
        return !isBaseLinesInRepository;
      }
    }

    public bool ShowDateAddedColum {
      get {
        return !isBaseLinesInRepository;
      }
    }

    public ObservableCollection<HistoryViewItem> HistoryEntries { get { return historyEntries; } }

    public void ComputeHistoryEntries(IProgressMonitor monitor) {
      // The eight work units are split as one for getting the client, five for fetching baselines,
      // one for disconnecting or skipping it, and one for the user lookup, which is only spent in
      // workspace mode.
      monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.BaselineResultInput_operation_label, 8);
      try {
        historyEntries.Clear();
        bool localTempFileArea = false;
        // Without a shared copy file area, a temporary directory is used and the client connected
        // to it is disconnected once the fetch is done.
        string fileAreaLocation = SyncCache.Instance.GetCopyFileArea();
        if (fileAreaLocation == null) {
          localTempFileArea = true;
          fileAreaLocation = PathUtil.GetTemporaryDirectory();
        }
        var filesystemClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(fileAreaLocation, new SubProgressMonitor(monitor, 1));
        ParmsGetBaselines parms = new ParmsGetBaselines();
        parms.repositoryUrl = componentWrapper.RepositoryURL;
        parms.componentItemId = this.componentWrapper.ComponentId;
        // The workspace id and the large result limit are sent only when a workspace is involved;
        // repository mode sends just the repository and component ids.
        if (isBaseLinesInRepository == false || componentWrapper.WorkspaceId != null) {
          parms.workspaceItemId = this.componentWrapper.WorkspaceId;
          parms.max = 100000;
        }

        GetBaselinesDTO baselinesOut = filesystemClient.postGetBaselines(parms, new SubProgressMonitor(monitor, 5));
        ProgressMonitorUtil.CheckCancel(monitor);
        if (localTempFileArea) {
          FSServiceInterfaceManager.DefaultInstance.Disconnect(fileAreaLocation, new SubProgressMonitor(monitor, 1));
        }
        else {
          // Reports the unit that disconnecting would have used, so the progress total stays the
          // same in both cases.
          monitor.Worked(1);
        }
        ProgressMonitorUtil.CheckCancel(monitor);

        if (isBaseLinesInRepository) {
          Description = string.Format(ScmUIHistoryViewResources.BaselineResultInput_baselines_in_repo_description, componentWrapper.ComponentName, componentWrapper.RepositoryURL);
          BaselineDTO[] baselines = baselinesOut.BaselinesInRepository;
          if (baselines != null) {
            // Walking the array from its end reverses its order, so for baselines A, B, C the view
            // lists C, B, A.
            for (int i = baselines.Length - 1; i >= 0; i--) {
              HistoryViewItem item = CreateItem(baselines[i], null, 0);
              if (item != null) {
                historyEntries.Add(item);
              }
            }
          }
        }
        else {
          Description = string.Format(ScmUIHistoryViewResources.BaselineResultInput_baselines_in_workspace_description, componentWrapper.ComponentName, componentWrapper.WorkspaceWrapper.Name);
          BaselineHistoryEntryDTO[] entries = baselinesOut.BaselineHistoryEntriesInWorkspace;
          if (entries != null && entries.Length != 0) {
            // Distinct deliverer ids are collected first so contributor details are fetched in one
            // call, e.g. ids X, Y, X become the list X, Y.
            List<string> addedByIDs = new List<string>();
            foreach (BaselineHistoryEntryDTO entry in entries) {
              if (!addedByIDs.Contains(entry.DeliveredByItemId)) {
                addedByIDs.Add(entry.DeliveredByItemId);
              }
            }
            var repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(componentWrapper.RepositoryURL);
            ScmContributorList users = ScmClient.DefaultInstance.GetUserDetails(repo, addedByIDs, new SubProgressMonitor(monitor, 1));
            Dictionary<string, ScmContributor> addedByMap = new Dictionary<string, ScmContributor>();
            foreach (ScmContributor user in users.Contributors) {
              addedByMap[user.ItemId] = user;
            }
            // Iterates from the end like the repository branch and skips entries that carry no
            // baseline.
            for (int index = entries.Length - 1; index >= 0; index--) {
              BaselineHistoryEntryDTO entry = entries[index];
              BaselineDTO baseline = entry.Baseline;
              if (baseline != null) {
                HistoryViewItem item = CreateItem(baseline, addedByMap[entry.DeliveredByItemId], entry.DeliveryDate);
                if (item != null) {
                  historyEntries.Add(item);
                }
              }
            }
          }
        }
      }
      finally {
        monitor.Done();
      }
    }

    /// <summary>
    /// Returns null for a missing baseline, and callers then skip adding anything.
    /// </summary>
    private HistoryViewItem CreateItem(BaselineDTO baseline, ScmContributor addedBy, long dateAdded) {
      if (baseline == null)
        return null;

      HistoryViewItem item = new HistoryViewItem();

      item.CommentImage = GetImageUri(baseline);
      item.Comment = GetComment(baseline);
      item.Description = LabelUtil.RemoveControlCharacters(baseline.Comment);
      item.Creator = baseline.CreatorContributorName;
      item.CreationTime = DateLabelProvider.GetDateLabelFromTimeStamp(baseline.CreationDate);
      // A null contributor or a zero date leaves the added-by and added-time fields unset;
      // repository mode always passes both this way.
      if (addedBy != null)
        item.AddedBy = addedBy.Name;
      if (dateAdded != 0)
        item.AddedTime = DateLabelProvider.GetDateLabelFromTimeStamp(dateAdded);
      item.IsCurrent = false;
      // The wrapper ties the item to this input's component so later actions on the selection know
      // where the baseline belongs.
      item.Wrapper = new BaselineWrapper(componentWrapper, baseline.Id, baseline.ItemId, baseline.Name, null, baseline);

      return item;
    }

    private static string GetComment(BaselineDTO entry) {
      return GetComment(entry.Id, entry.Name);
    }

    public static string GetComment(int? baselineId, string baselineName) {
      return LabelUtil.RemoveControlCharacters(string.Format(ScmUIHistoryViewResources.BaselineResultInput_entry_comment, baselineId, baselineName));
    }

    /// <summary>
    /// The argument is not used; every baseline gets the same icon.
    /// </summary>
    private static Uri GetImageUri(BaselineDTO entry) {
      return ImagePool.GetImageUri("baseline_obj.gif", "Objects/");
    }

    public ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection) {
      return null;
    }

    /// <summary>
    /// Unlike Equals, this ignores the workspace id, so the same component seen through two
    /// workspaces counts as the same input here.
    /// </summary>
    public bool IsEqual(IHistoryInput input) {
      if (input == null)
        return false;

      if (input is BaselineResultInput) {
        ComponentWrapper thatComponentWrapper = (input as BaselineResultInput).componentWrapper;
        if (thatComponentWrapper == null)
          return false;

        return componentWrapper.ComponentId.Equals(thatComponentWrapper.ComponentId)
            && componentWrapper.RepositoryURL.Equals(thatComponentWrapper.RepositoryURL);
      }
      return false;
    }
    #endregion
    
    /// <summary>
    /// Two nulls are equal; one null against a value is not.
    /// </summary>
    private static bool AreEqual(string str1, string str2) {
      if (str1 == null && str2 == null) {
        return true;
      }
      return str1 != null && str1.Equals(str2);
    }
  }
}
