/*
 * Runs a wizard in which the user picks a remote source for a file (a baseline, or a stream or
 * workspace optionally followed by a snapshot) and then opens a compare editor against it. The
 * pages store their choices in RemoteFileSelectionData. RunOperation calls GetRemoteItemInfo,
 * which asks the target repository's SCM REST service for the file's path in that context, then
 * opens either a local-versus-remote or a state-versus-state compare. The override of RunCompleted
 * offers the external compare options dialog when those preferences are missing. The parameterless
 * RunCompleted lets a page end the wizard with a Finished result.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.dialogs;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    public class SelectRemoteFileWizardController : WizardControllerWithOperationRunner
    {
        private readonly string repoUrl;
        private readonly string componentId;        
        private readonly string sandbox;
        private RemoteFileSelectionData data;
        private readonly bool useLocalChange;
        /// <summary>
        /// Becomes relative to the sandbox in the constructor when both are given; otherwise it is
        /// kept as passed.
        /// </summary>
        private readonly string localFilePath;

        public SelectRemoteFileWizardController(DependencyObject parent, string repoUrl, string componentId, String selectedItemId, String selectedStateId, string filePath, bool useLocalChange, string sandbox)
            : base(parent, SCMUILibraryResources.SelectLocationDlgTitle, true)
        {
            this.repoUrl = repoUrl;
            this.componentId = componentId;            
            this.sandbox = sandbox;

            this.useLocalChange = useLocalChange;
            this.localFilePath = filePath;
            // Only made relative when both the path and the sandbox are non-empty, since the
            // relative form needs a base.
            if (!String.IsNullOrEmpty(localFilePath) && !String.IsNullOrEmpty(sandbox))
            {
                localFilePath = ResilientPath.GetRelativePath(localFilePath, sandbox);
            }

            // The selection data starts from the component and the currently selected item and
            // state ids; pages add the chosen source later.
            this.data = new RemoteFileSelectionData(repoUrl, componentId, selectedItemId, selectedStateId);
            this.WizardData = data;
        }

        public override System.Windows.Controls.Page CreateFirstPage()
        {
            return new ComponentSourcePage(this);
        }

        public override System.Windows.Controls.Page CreateNextPage(System.Windows.Controls.Page currentPage)
        {
            // A baseline source goes straight to baseline selection; otherwise the
            // stream/workspace page follows, and from there a snapshot page only when a baseline
            // set is the source. Every other case yields null.
            if (currentPage is ComponentSourcePage)
            {
                if (data.SelectBaselineAsSource)
                {
                    return new BaselineSelectionPage(this);
                }
                else
                {
                    return new StreamWorkspaceSelectionPage(this);
                }
            }
            else if (currentPage is StreamWorkspaceSelectionPage && data.SelectBaselineSetAsSource)
            {
                return new SnapshotSlectionPage(this);
            }

            return null;
        }

        /// <summary>
        /// Returns true only when a path query was sent, in baseline mode or with a selected
        /// workspace; with neither it sends nothing and returns false. On success it sets
        /// TargetRepoURL and RemoteItemData. Progress uses 10 units, then 70 for the REST call, out
        /// of 100.
        /// </summary>
        private static bool GetRemoteItemInfo(RemoteFileSelectionData data, IProgressMonitor monitor)
        {
            bool result = false;
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchingRemoteInfo, 100);

            try
            {
                monitor.Worked(10);
                if (data.SelectBaselineAsSource)
                {
                    // The target repository is the one holding the chosen baseline, which may
                    // differ from the one the wizard started on.
                    data.TargetRepoURL = data.SelectedBaseline.Handle.RepositoryURL;
                    // The query asks for the path of the single file item inside the component, as
                    // seen from the chosen baseline.
                    ParmsGetPaths query = new ParmsGetPaths()
                    {
                        componentItemId = data.ComponentId,
                        contextItemNamespace = "com.ibm.team.scm",
                        contextItemType = "Baseline",
                        contextItemId = data.SelectedBaseline.Handle.ItemId,
                        versionableItemIds = new string[] 
                    { 
                        data.SourceVersionableItemId                        
                    },
                        versionableItemNamespaces = new string[] 
                    { 
                        "com.ibm.team.filesystem"
                    },
                        versionableItemTypes = new string[] 
                    { 
                        "FileItem"
                    }
                    };

                    data.RemoteItemData = GetService(data.TargetRepoURL).postGetVersionablePaths(query, new SubProgressMonitor(monitor, 70));
                    result = true;
                }
                else if (data.SelectedWorkspace != null)
                {
                    // In stream/workspace mode the target repository comes from the picked item's
                    // own URL.
                    data.TargetRepoURL = data.SelectedWorkspace.repositoryUrl;
                    ParmsGetPaths query = new ParmsGetPaths()
                    {
                        componentItemId = data.ComponentId,
                        contextItemNamespace = "com.ibm.team.scm",
                        contextItemType = "Workspace",
                        contextItemId = data.SelectedWorkspace.ItemId,
                        //calling with only single versionable item
                        versionableItemIds = new string[] 
                    { 
                        data.SourceVersionableItemId                        
                    },
                        versionableItemNamespaces = new string[] 
                    { 
                        "com.ibm.team.filesystem"
                    },
                        versionableItemTypes = new string[] 
                                               { 
                                                   "FileItem"
                                               }
                    };

                    data.RemoteItemData = GetService(data.TargetRepoURL).postGetVersionablePaths(query, new SubProgressMonitor(monitor, 70));
                    result = true;
                }
            }
            finally
            {
                monitor.Done();
            }

            return result;
        }

        /// <summary>
        /// Resolves the repository for the URL, then obtains the modeled SCM REST interface for it;
        /// each call repeats this lookup.
        /// </summary>
        private static IScmRichClientRestService GetService(string repositoryURL)
        {
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);
            com.ibm.team.repository.service.rest.ServiceInterfaceManager interfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IScmRichClientRestService service = interfaceManager.GetModeledRestServiceInterface<IScmRichClientRestService>();
            return service;
        }

        /// <summary>
        /// When GetRemoteItemInfo finds no source, an error dialog is shown and no editor opens.
        /// Otherwise useLocalChange picks a comparison against the local file or against the source
        /// state. The result is null in every case.
        /// </summary>
        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            //progressmonitor  fraction is 100%, because here you are using FileSystemClient OpenCompareEditor which involves fetching content for both source and target 
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.COMPARING, 100);

            try
            {
                monitor.Worked(10);
                if (GetRemoteItemInfo(data, new SubProgressMonitor(monitor, 30)))
                {
                    monitor.Worked(30);
                    if (this.useLocalChange)
                    {
                        // Compares the remote target state with the local file, given relative to
                        // the sandbox when a sandbox was supplied.
                        OpenCompareEditor.OpenOnChangeAndLocal(data.TargetRepoURL, sandbox, data.SourceVersionableItemId, data.TargetStateId, localFilePath, OpenCompareEditor.Options.UseExternalEditor, new SubProgressMonitor(monitor, 50));
                    }
                    else
                    {
                        // Compares the remote target state with the source state; the local path
                        // is passed along as well.
                        OpenCompareEditor.OpenOnRawChange(data.TargetRepoURL, sandbox, data.SourceVersionableItemId, data.TargetStateId, null, data.SourceStateId, localFilePath, OpenCompareEditor.Options.UseExternalEditor, new SubProgressMonitor(monitor, 50));
                    }
                }
                else
                {
                    MessageDialog.Error(null, SCMUILibraryResources.CompareWithRemote, new MessageDetails(SCMUILibraryResources.ErrorCompareRemote));
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Called by StreamWorkspaceSelectionPage once the chosen stream or workspace is confirmed
        /// to contain the component; it ends the wizard as Finished and hands back WizardData.
        /// </summary>
        internal protected void RunCompleted()
        {
            this.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, WizardData));
        }

        /// <summary>
        /// A cancelled run is silent. For missing external compare settings the user may open the
        /// options dialog (OK) or stop (Cancel). Every other error goes to ExceptionHandler.
        /// </summary>
        protected override void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                if (error is ExternalComparePreferencesException)
                {
                    ExternalComparePreferencesException ex = error as ExternalComparePreferencesException;
                    // A preferences exception without error details skips the prompt and falls
                    // through to the generic handler.
                    if (ex != null && ex.error != null)
                    {
                        MessageBoxResult mbr = MessageDialog.OkCancel(ex.error.ErrorTitle, ex.error.ErrorMessage, MessageBoxResult.OK);

                        // Both OK and Cancel return; any other dialog result falls through to the
                        // generic handler.
                        if (mbr == MessageBoxResult.OK)
                        {
                            ExternalCompareOptionsDialog dialog = new ExternalCompareOptionsDialog(OpenCompareEditor.Options);
                            WPFUtil.ShowModalDialog(dialog);

                            return;
                        }
                        else if (mbr == MessageBoxResult.Cancel)
                        {
                            return;
                        }
                    }
                }
                
                ExceptionHandler.Handle(Parent, SCMUILibraryResources.CompareWithRemote, SCMUILibraryResources.ErrorCompareRemote, error);
            }
        }
    }
}
