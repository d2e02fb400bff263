/*
 * Runs a UI flow that shares a local folder into source control. ShareToJazz gets a folder and
 * sandbox from ChooseShareFolder and runs the share wizard. If the current sandbox can be
 * switched, it then runs ShareOperation on an OperationRunner with ShareCompleted as the callback.
 * The fields carry state between these three steps: the chosen folder and sandbox, the share
 * arguments, and the flags and workspace that the share sets through out parameters.
 * ShareCompleted reads those flags to choose a refresh event. After a successful share it
 * announces the shared folders and, when the helper was built with deliverWithShare, offers to
 * deliver them. Each call to ShareToJazz overwrites these fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.resources;

namespace com.ibm.team.scm.workitem.util
{
  public sealed class ShareToJazzHelper
  {
    private string _shareFolder;
    private string _sandbox;
    /// <summary>
    /// Display name of the sandbox that was current when ShareToJazz started, or null if there was
    /// none; it is passed to CanSwitchSandbox.
    /// </summary>
    private string _oldSandbox;
    /// <summary>
    /// This flag and the two fields after it are written by ShareDisconnectUtility.Share through
    /// out parameters in ShareOperation, then read in ShareCompleted.
    /// </summary>
    private bool _newComponentCreated;
    private bool _newWorkspaceCreated;
    private bool _switchSandbox;
    private WorkspaceWorkingCopy _shareToNewComponentWorkspace;
    private readonly DependencyObject _parent;
    private readonly bool _deliverWithShare;
    private readonly DeliverScmPreferences _deliverScmPrefs;
    private readonly DeliverWorkItemPreferences _deliverWorkItemPrefs;
    private ShareArguments _shareArguments;

    public ShareToJazzHelper(DependencyObject parent, bool deliverWithShare, DeliverScmPreferences scmPrefs, DeliverWorkItemPreferences workItemPrefs)
    {
      _parent = parent;
      _deliverScmPrefs = scmPrefs;
      _deliverWorkItemPrefs = workItemPrefs;
      _deliverWithShare = deliverWithShare;
    }

    public void ShareToJazz()
    {
      _oldSandbox = SyncCache.Instance.CurrentSandbox == null ? null : SyncCache.Instance.CurrentSandbox.DisplayName;

      ChooseShareFolder chooseShareFolders = new ChooseShareFolder(_parent);
      WPFUtil.ShowModalDialog(chooseShareFolders);
      _shareFolder = chooseShareFolders.ShareFolder;

      // Closing the folder dialog without a choice ends the flow before anything changes.
      if (string.IsNullOrEmpty(_shareFolder))
      {
        return;
      }

      _shareFolder = ResilientPath.GetResilientPath(_shareFolder);
      _sandbox = chooseShareFolders.SelectedSandbox;

      if (string.IsNullOrEmpty(_sandbox))
      {
        return;
      }

      List<string> shareRoots = new List<string>();
      shareRoots.Add(_shareFolder);

      List<Pattern> defaultIgnores = new List<Pattern>();

      ShareWizardInput input = new ShareWizardInput();
      input.Sandbox = _sandbox;
      input.ShareRoots = shareRoots;
      input.SelectedShareRoots = shareRoots;
      // ShareRoots always holds the one chosen folder here, so ReviewIgnores is false.
      input.ReviewIgnores = shareRoots.Count == 0;
      input.DefaultIgnoreList = defaultIgnores;
      input.SetComponentCreateVisibility = VisibilityData.PUBLIC_SCOPE;
      input.ShareType = ShareTypes.FOLDER;

      WizardDialogBox wizarddialog = new WizardDialogBox(null, input);
      bool ok = WPFUtil.ShowModalDialogOverridableByChildren(wizarddialog).Value;
      ShareWizardOutput output = wizarddialog.WizardOutput;

      // If the wizard is not confirmed, the method returns without sharing, although the output
      // was already read.
      if (!ok)
      {
        return;
      }

      // New components are made public whatever visibility the wizard output carried.
      output.NewComponentVisibility = new SourceArtifactVisibility(VisibilityData.PUBLIC_SCOPE, null);
      _shareArguments = new ShareArguments();
      _shareArguments.Output = output;
      _shareArguments.Sandbox = _sandbox;
      _shareArguments.ShareSolution = false;
      _shareArguments.ShareRoots = output.ShareRoots;


      _switchSandbox = false;
      if (FilesystemClientUIEnvironment.CurrentSandboxHelper.CanSwitchSandbox(null, _oldSandbox, _sandbox))
      {
        _switchSandbox = true;
      }

      // If the sandbox cannot be switched, the flow ends silently and nothing is shared.
      if (!_switchSandbox)
      {
        return;
      }
      IProgressViewer progressMonitor = new ProgressMonitorDialog(_parent, ScmWorkItemLibraryResources.SHARE);

      OperationRunner<object, ShareResultDTO> runner = new OperationRunner<object, ShareResultDTO>(progressMonitor) { IsBlocking = true };

      runner.Run(ShareOperation, new object(), ShareCompleted);
    }

    #region ShareCompletion
    private ShareResultDTO ShareOperation(object input, IProgressMonitor monitor)
    {
      try
      {
        // Progress is allotted as 25 units for the sandbox switch, 5 for reading properties, 50
        // for the share, and 10 in the finally block.
        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.SHARING_SELECTED, 100);

        if (_switchSandbox)
        {
          FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandbox(_sandbox, false, new SubProgressMonitor(monitor, 25));

          ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(_sandbox, _shareFolder, new SubProgressMonitor(monitor, 5));

          // A folder that is already shared throws, and ShareCompleted receives the exception as
          // its error.
          if (properties.Shared)
          {
            String componentName = properties.Share.ComponentName;
            throw new TeamRepositoryException(string.Format(ScmWorkItemLibraryResources.ALREADY_SHARED_ERROR, _shareFolder, componentName));
          }

          return ShareDisconnectUtility.Share(_shareArguments, out _newComponentCreated, out _newWorkspaceCreated, out _shareToNewComponentWorkspace, new SubProgressMonitor(monitor, 50));
        }

        // ShareToJazz only starts this operation when _switchSandbox is true, so this null return
        // is not reached from that path.
        return null;
      }
      finally
      {
        monitor.Worked(10);
        monitor.Done();
      }
    }

    private void ShareCompleted(object input, ShareResultDTO result, bool isCancelled, Exception error)
    {
      // Refresh events are raised before the error checks, so a workspace or component created
      // before a failure still shows. A new workspace takes precedence over a new component.
      if (_newWorkspaceCreated)
      {
        RefreshMyWorkspaces();
      }
      else if (_newComponentCreated)
      {
        RefreshWorkspaceWithNewComponent(_shareToNewComponentWorkspace);
      }

      // Because && binds tighter than ||, this reads: cancelled, or wizard output present with no
      // result, or an error.
      if (isCancelled || (_shareArguments.Output != null && result == null || error != null))
      {
        if (error != null)
        {
          WorkspaceOutofSyncException outofSyncException = error as WorkspaceOutofSyncException;
          if (outofSyncException != null)
          {
            // An out-of-sync workspace gets its own warning instead of the generic share error.
            FilesystemUtil.WarnOutOfSyncWorkspaces(outofSyncException);
            return;
          }
          ExceptionHandler.Handle(ScmWorkItemLibraryResources.SHARE, ScmWorkItemLibraryResources.ERROR_SHARING, error);
        }

        return;
      }

      FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandboxCompleted(_shareArguments.Sandbox);
      List<String> sharedResources = new List<String>();
      sharedResources.AddRange(_shareArguments.ShareRoots);
      ScmEventMediator.DefaultInstance.OnFoldersShared(_shareArguments.Sandbox, sharedResources);

      if (_deliverWithShare)
      {
        string shareMsg = ScmWorkItemLibraryResources.ShareWithDeliverMessageOneFolder;
        // The singular message is used only when there is exactly one share root.
        if (_shareArguments.ShareRoots.Count != 1)
        {
          shareMsg = ScmWorkItemLibraryResources.ShareWithDeliverMessageManyFolders;
        }

        if (MessageDialog.YesNo(_parent, ScmWorkItemLibraryResources.ShareWithDeliverTitle, shareMsg, MessageBoxResult.Yes, MessageBoxResult.No) == MessageBoxResult.Yes)
        {
          var shareRootArray = _shareArguments.ShareRoots;
          // The share roots list is copied into an array for DeliverWithProgress.
          string[] shareroots = new string[shareRootArray.Count];

          int i = 0;
          foreach (string shareRoot in shareRootArray)
          {
            shareroots[i++] = shareRoot;
          }

          DeliverAndAssociateWorkItem.DeliverWithProgress(_shareArguments.Sandbox, shareroots, null, _deliverScmPrefs, _deliverWorkItemPrefs);
        }
      }
      // Refreshes Explorer's folder attributes for the sandbox that is current after the switch.
      Shell32.RefreshFolderAttributesInExplorer(SyncCache.Instance.CurrentSandbox.DisplayName);
    }

    private void RefreshWorkspaceWithNewComponent(WorkspaceWorkingCopy shareToNewComponentWorkspace)
    {
      ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(shareToNewComponentWorkspace);
    }

    private void RefreshMyWorkspaces()
    {
      ScmEventMediator.DefaultInstance.OnWorkspaceGroupsRefreshed();
    }

    #endregion
  }
}
