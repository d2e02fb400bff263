/*
 * Lets the user pick a repository destination for moving a file or folder inside a workspace
 * component. The constructor loads a repository file browser for the workspace and component in
 * move context and listens to its selection. When the source path is a top-level folder, selecting
 * a folder disables the action. The properties and GetPathForRemoteFile read the browser's current
 * selected node, so they need a selection when called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.usercontrols.filebrowser;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for MoveInRepositoryDialog.xaml
    /// </summary>
    public partial class MoveInRepositoryDialog : RTCDialog
    {
      public readonly FileBrowserListViewPage repositoryTreeView;
      ITeamRepository repository;
      bool IsSourceTopLevel;

      public MoveInRepositoryDialog(String repositoryUrl, String workspaceId, String componentId, String sourcePath, IProgressMonitor monitor)
      {
        InitializeComponent();

        repositoryTreeView = new FileBrowserListViewPage();

        // The same repository object is reused later by getRootfolder and GetPathForRemoteFile.
        this.repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
        ParmsRepositoryFileBrowser parms = new ParmsRepositoryFileBrowser(this.repository,
                                                                          workspaceId,
                                                                          componentId,
                                                                          RepositoryItemType.WORKSPACE,
                                                                          monitor);
        // The flag is set before LoadResult so the browser loads in move context.
        parms.moveInRepositoryContext = true;
        repositoryTreeView.LoadResult(parms);
        ExtendedFileBrowsserListViewPage.OverrideContextmenu(repositoryTreeView);
        ViewDockPanel.Children.Add(repositoryTreeView);
         
        // Computed once from the source path; the selection handler reads it on every change.
        IsSourceTopLevel = SandboxUtil.IsTopLevelFolder(sourcePath);

        repositoryTreeView.OnSelectionChanged_RepositoryTreeView += OnSelectionChanged_RepositoryTreeView;
        ButtonPanel.SetActionHandler(this);
      }

      void OnSelectionChanged_RepositoryTreeView(object sender, EventArgs e)
      {
        // With nothing selected, the button keeps its previous state.
        if(this.repositoryTreeView == null || repositoryTreeView.SelectedNode == null)
          return;

        //is source is top level and selected node is a root folder, dont allow
        if (this.IsSourceTopLevel && repositoryTreeView.SelectedNode.ItemType == RepositoryItemType.FOLDER)
        {
          ButtonPanel.EnableActionButton = false;
        }
        else
        {ButtonPanel.EnableActionButton = true;
        }
      }

      /// <summary>
      /// Looks up the component by id in this dialog's repository and returns its root folder id.
      /// </summary>
      public string getRootfolder(String compId, IProgressMonitor monitor)
      {
        ScmComponent2 comp = ScmClient.DefaultInstance.GetComponent2ById(this.repository, compId, monitor);
        return comp.RootFolderId;
      }

      public Versionable SelectedResource
      {
        get
        {
          return repositoryTreeView.SelectedNode.ResourceHandle;
        }
      }

      public string SelectedPath
      {
        get
        {
          return repositoryTreeView.SelectedNode.Path;
        }
      }

      public RepositoryItemViewModel Selection
      {
        get
        {
          return repositoryTreeView.SelectedNode;
        }
      }

      public string ParentComponentId
      {
        get
        {
          return repositoryTreeView.SelectedNode.ComponentId;
        }
      }

      /// <summary>
      /// Asks the filesystem client for the selected item's remote file at its current state id,
      /// using the item's workspace, component, item id and name, and returns the string it gives.
      /// </summary>
      public string GetPathForRemoteFile(IProgressMonitor monitor) {
        RepositoryItemViewModel selection = Selection;
        String stateId = selection.StateId;
        FilesystemClient fsClient = FilesystemClient.DefaultInstance;
        return fsClient.GetRemoteFile(repository, selection.WorkspaceId, selection.ComponentId, selection.ItemId, stateId, selection.Name, monitor);
      }
    }
}
