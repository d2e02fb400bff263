/*
 * Represents the operation history of a workspace or stream, optionally narrowed to one component,
 * as a page at a repository URL instead of a list of entries. Either constructor sets the display
 * label and repository, and copies the workspace item id into the base input when the base has
 * none. getURL builds the page address from the repository URL, workspace id and component id,
 * caches it, and later navigation can replace it through LocationChanged. The entry-list members
 * of the history input interface return empty values or null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.historyview.view.inputs {
  public class OperationHistoryInput : ScriptingMediatorInput, IHistoryInput {
    public const string HASH = "#";
    public const string AMP = "&";
    public const string WORKSPACE_ID = "workspaceId=";
    public const string COMPONENTID = "componentId=";
    private ComponentWrapper componentWrapper;
    private WorkspaceWrapper workspaceWrapper;

    public string Uri;

    /// <summary>
    /// The workspace is taken from the component wrapper, so this constructor needs a component
    /// that has a workspace wrapper.
    /// </summary>
    public OperationHistoryInput(ComponentWrapper componentWrapper) {
      this.componentWrapper = componentWrapper;
      this.workspaceWrapper = componentWrapper.WorkspaceWrapper;

      if (workspaceWrapper.IsStream) {
        Label = string.Format(ScmUIHistoryViewResources.OperationHistoryInput_stream_component, componentWrapper.ComponentName, workspaceWrapper.Name);
      }
      else {
        Label = string.Format(ScmUIHistoryViewResources.OperationHistoryInput_workspace_component, componentWrapper.ComponentName, workspaceWrapper.Name);
      }

      Repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspaceWrapper.RepositoryURL);
      // The unqualified WorkspaceId here is this class's property, which reads the workspace
      // wrapper's item id, not the base class value being filled.
      if (base.WorkspaceId == null && WorkspaceId != null) {
        base.WorkspaceId = WorkspaceId;
      }
    }

    public OperationHistoryInput(WorkspaceWrapper workspaceWrapper) {
      this.workspaceWrapper = workspaceWrapper;

      if (workspaceWrapper.IsStream) {
        Label = string.Format(ScmUIHistoryViewResources.OperationHistoryInput_stream, workspaceWrapper.Name);
      }
      else {
        Label = string.Format(ScmUIHistoryViewResources.OperationHistoryInput_workspace, workspaceWrapper.Name);
      }

      Repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspaceWrapper.RepositoryURL);
      // A workspace-only input leaves the component wrapper null, which keeps ComponentId null and
      // the component part out of the URL.
      if (base.WorkspaceId == null && workspaceWrapper.ItemId != null) {
        base.WorkspaceId = workspaceWrapper.ItemId;
      }
    }

    public string Description {
      get {
        return Label;
      }
    }

    public string WorkspaceId {
      get {
        if (workspaceWrapper == null) {
          return null;
        }
        return workspaceWrapper.ItemId;
      }
    }

    public string ComponentId {
      get {
        if (componentWrapper == null) {
          return null;
        }
        return componentWrapper.ComponentId;
      }
    }

    public string RepositoryURL {
      get {
        return workspaceWrapper.RepositoryURL;
      }
    }

    public WorkspaceWrapper getWorkspaceWrapper() {
      return workspaceWrapper;
    }

    /// <summary>
    /// Only locations under this input's base URL replace the stored address, so navigation to
    /// another page does not change what getURL returns.
    /// </summary>
    public void LocationChanged(string location) {
      if (location.StartsWith(getBaseUrl())) {
        this.Uri = location;
      }
    }

    /// <summary>
    /// The first call computes the base URL and caches it in Uri; later calls return the cached
    /// value or whatever LocationChanged stored.
    /// </summary>
    public string getURL() {
      if (this.Uri != null) {
        return Uri;
      }
      this.Uri = getBaseUrl();
      return Uri;
    }

    /// <summary>
    /// The path is appended directly to the repository URL without adding a separator; for
    /// repository R, workspace W and component C the result is
    /// Rscm/ShowWorkspaceHistory#workspaceId=W&amp;componentId=C.
    /// </summary>
    private String getBaseUrl() {
      StringBuilder sb = new StringBuilder(this.RepositoryURL);
      sb.Append("scm" + "/ShowWorkspaceHistory");
      sb.Append(HASH);
      sb.Append(WORKSPACE_ID);
      sb.Append(this.WorkspaceId);
      if (this.ComponentId != null) {
        sb.Append(AMP);
        sb.Append(COMPONENTID);
        sb.Append(this.ComponentId);
      }
      return sb.ToString();
    }

    /// <summary>
    /// The other input's workspace comes from its component wrapper when it has one. Component
    /// inputs match only component inputs with the same component id, workspace id and repository
    /// URL.
    /// </summary>
    public override bool Equals(object obj) {
      IHistoryInput input = obj as IHistoryInput;
      if (input == null) return false;
      if (input is OperationHistoryInput) {
        OperationHistoryInput thatScriptInput = (obj as OperationHistoryInput);
        ComponentWrapper thatComponentWrapper = thatScriptInput.componentWrapper;
        WorkspaceWrapper thatWorkspaceWrapper = (thatComponentWrapper != null) ? thatComponentWrapper.WorkspaceWrapper : thatScriptInput.workspaceWrapper;

        if (thatComponentWrapper != null) {
          if (componentWrapper == null) return false;
          if (thatWorkspaceWrapper == null) return false;
          return componentWrapper.ComponentId.Equals(thatComponentWrapper.ComponentId) && workspaceWrapper.ItemId.Equals(thatWorkspaceWrapper.ItemId)
              && workspaceWrapper.RepositoryURL.Equals(thatWorkspaceWrapper.RepositoryURL);
        }

        // A workspace-only input matches only another workspace-only input with the same workspace
        // id and repository URL.
        if (componentWrapper != null || thatWorkspaceWrapper == null) return false;
        return workspaceWrapper.ItemId.Equals(thatWorkspaceWrapper.ItemId) && workspaceWrapper.RepositoryURL.Equals(thatWorkspaceWrapper.RepositoryURL);
      }
      return false;
    }

    public bool IsEqual(IHistoryInput input) {
      return this.Equals(input);
    }

    public ScmItemHistory MergeHistory {
      get {
        return null;
      }
    }

    public bool ShowDescriptionColumn {
      get {
        return false;
      }
    }

    public bool ShowAddedByColumn {
      get {
        return false;
      }
    }

    public bool ShowDateAddedColum {
      get {
        return false;
      }
    }

    public ObservableCollection<HistoryViewItem> HistoryEntries {
      get {
        return null;
      }
    }

    public void ComputeHistoryEntries(IProgressMonitor monitor) {

    }

    public ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection) {
      return null;
    }
  }
}
