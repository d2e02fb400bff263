/*
 * Holds the state shared by the load-workspace wizard pages and performs the chosen load or
 * tracking once the wizard finishes. The constructor fixes the repository, the workspace and the
 * LoadRepoOption, and picks defaults for reload mode and the load path. CreateFirstPage,
 * GetSecondPage and GetThirdPage choose pages from the option; for reloads, they call ValidateLoad
 * first. Pages trim FoldersToLoad through RemoveFolders or RemoveFoldersOutOfSync and report
 * through OnReturn. RunOperation then either tracks the workspace at LoadPath or loads it, and
 * RunCompleted reports errors, deleted content and completion.
 */
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class LoadWizardData : WizardData
    {

        /// <summary>
        /// Reset to false by OnReturn and possibly set by ContinueDisconnect; when true,
        /// TrackWorkspace and LoadWorkspace close file areas and related items before writing to
        /// LoadPath.
        /// </summary>
        public bool closeFileAreasAndSolution = false;

        private readonly ITeamRepository repository;
        public ITeamRepository Repository
        {
            get
            {
                return this.repository;
            }
        }
        private readonly string workspaceItemId;
        public string WorkspaceItemId
        {
            get
            {
                return this.workspaceItemId;
            }
        }

        private readonly String[] initialComponentItemIds;
        public String[] InitialComponentItemIds
        {
            get
            {
                return this.initialComponentItemIds;
            }
        }

        /// <summary>
        /// RunOperation treats DO_NOT_LOAD and TRACK_STREAM as tracking only; every other value
        /// performs a load, and LOAD_USING_LOADRULE uses the load-rule overload.
        /// </summary>
        public enum LoadRepoOption
        {
            COMPONENT_LOAD, COMPONENT_ROOTS, DO_NOT_LOAD, RELOAD_OUT_OF_SYNC, LOAD_AS, TRACK_STREAM, LOAD_USING_LOADRULE, BROWSE_FOLDERS_LOAD
        }

        public LoadWizardData(DependencyObject parent, ITeamRepository repo, String workspaceItemId, String[] initialComponentItemIds, LoadRepoOption RepoOption)
            : this(parent, repo, workspaceItemId, initialComponentItemIds, null, RepoOption)
        {

        }

        public LoadWizardData(DependencyObject parent, ITeamRepository repo, String workspaceItemId, String[] initialComponentItemIds, String loadPath, LoadRepoOption RepoOption)
            : base(parent, SCMUILibraryResources.LoadWizardData_wizard_title)
        {
            this.repository = repo;
            this.workspaceItemId = workspaceItemId;
            this.initialComponentItemIds = initialComponentItemIds;
            LoadOperation = RepoOption;

            // Both branches keep local changes by default, and only RELOAD_OUT_OF_SYNC marks an
            // automatic reload, which hides Back on the resync page.
            if (LoadOperation != LoadRepoOption.RELOAD_OUT_OF_SYNC)
            {
                AutomaticReload = false;
                PreserveLocalChanges = true;
            }
            else
            {
                AutomaticReload = true;
                PreserveLocalChanges = true;
            }

            // A null or empty loadPath falls back to the path supplied by the client load helper.
            if (!String.IsNullOrEmpty(loadPath))
            {
                LoadPath = loadPath;
            }
            else
            {
                LoadPath = ScmClientUIEnvironment.CurrentClientLoadHelper.GetLoadPath();
            }
        }

        public LoadRepoOption LoadOperation
        {
            get;
            set;
        }

        public string LoadPath
        {
            get;
            set;
        }

        public string LocalLoadRuleFile
        {
            get;
            set;
        }

        public string RemoteLoadRuleFile
        {
            get;
            set;
        }

        public bool UseRemoteLoadRule
        {
            get;
            set;
        }

        public string LoadRuleFileContent
        {
            get;
            set;
        }

        public string LoadRuleFileItemId
        {
            get;
            set;
        }

        public string LoadRuleComponentId
        {
            get;
            set;
        }

        /// <summary>
        /// RemoveFolders and RemoveFoldersOutOfSync assign a new array here rather than editing the
        /// old one, so a reference to the previous array is left unchanged.
        /// </summary>
        public virtual FilesystemClient.FoldersInComponent[] FoldersToLoad
        {
            get;
            set;
        }

        public string RelativePath
        {
            get;
            set;
        }

        public virtual string TargetPath
        {
            get;
            set;
        }

        public virtual string Title
        {
            get;
            private set;
        }

        public virtual string SubTitle
        {
            get;
            private set;
        }

        /// <summary>
        /// Filled by validation and read by the resync, conflict and overlap pages;
        /// clearLoadProblems empties it in place.
        /// </summary>
        public List<LoadProblem> loadProblems
        {
            get;
            set;
        }

        public DependencyObject callingParent { get; set; }

        /// <summary>
        /// Returns false unless we are reloading, meaning we got here just to resync files out of sync.
        /// </summary>
        /// <value></value>
        public bool AutomaticReload
        {
            get;
            set;
        }

        public bool CanContinueLoadAfterPrompt
        {
            get;
            set;
        }

        public bool MultipleSandboxCheckRequired { get; set; }

        /// <summary>
        /// RemoveFolders interprets its indices as positions in this list.
        /// </summary>
        public List<string> FoldersWithCollisions
        {
            get;
            set;
        }

        /// <summary>
        /// Keeps local changes when loading.
        /// </summary>
        /// <value></value>
        public bool PreserveLocalChanges
        {
            get;
            set;
        }

        /// <summary>
        /// Set the file's timestamps to the head changeset timestamps when loading.
        /// </summary>
        /// <value></value>
        public bool PreserveFileTimestamps
        {
            get;
            set;
        }

        public string SandboxSubfolder
        {
            get;
            set;
        }

        public override void OnReturn(object sender, WizardReturnEventArgs e)
        {
            DependencyObject testParent = sender as DependencyObject;

            // Cleared on every return, so a value from an earlier attempt cannot carry over;
            // ContinueDisconnect may set it through the ref argument.
            closeFileAreasAndSolution = false;
            if (e.Result == WizardResult.Finished)
            {
                // If ContinueDisconnect declines, the method returns before base.OnReturn, so the
                // Finished result is not passed on.
                if (!ScmClientUIEnvironment.CurrentClientLoadHelper.ContinueDisconnect(testParent, this.DialogTitle, this.LoadPath, ref closeFileAreasAndSolution))
                {
                    return;
                }

                HandleLoadOptionsOnReturn(sender, testParent);
            }
            base.OnReturn(sender, e);
        }

        protected void HandleLoadOptionsOnReturn(object sender, DependencyObject parent)
        {
            // Only the out-of-sync reload needs extra work: validation runs again, and if the
            // sender is the resync page or problems remain, the base class first receives a
            // Canceled return; OnReturn still forwards the Finished one afterwards.
            if (LoadOperation == LoadRepoOption.RELOAD_OUT_OF_SYNC)
            {
                ValidateLoad(parent);

                if (parent is LoadRepositoryWorkspaceResyncPageFn2 || (loadProblems != null && loadProblems.Count > 0))
                {
                    base.OnReturn(sender, new WizardReturnEventArgs(WizardResult.Canceled, this));
                }

            }
        }
        /// <summary>
        /// Removes the colliding folders at the given indices from the folders to load.
        /// </summary>
        /// <param name="indicesToRemove">valid index values: 0-FoldersWithCollisions.Count</param>
        public void RemoveFolders(List<int> indicesToRemove)
        {
            // first check to see if we even need to remove folders
            if (FoldersToLoad == null || FoldersToLoad.Length == 0 || indicesToRemove.Count == 0)
            {
                return;
            }

            List<FilesystemClient.FoldersInComponent> tempInitialSelections = new List<FilesystemClient.FoldersInComponent>();

            // if we are removing everything, just set it equal to an empty FoldersInComponent array
            if (indicesToRemove.Count == FoldersWithCollisions.Count)
            {
                // Removing everything is decided by count alone, so every index is taken to be
                // distinct and in range.
                FoldersToLoad = tempInitialSelections.ToArray();
                return;
            }

            // j walks indicesToRemove, which must be ascending and free of duplicates, and k
            // counts removals so that i - k maps an original position onto the shrinking copy.
            // Example: collisions [A,B,C,D] with indices [1,3]: i=0 removes A (k=1), i=1 keeps B,
            // i=2 removes C at 2-1=1, i=3 keeps D, leaving [B,D].
            int j = 0;
            int k = 0;
            // keep only the collisions at the indices to remove
            List<string> filteredFoldersWithCollisions = new List<string>(FoldersWithCollisions);
            for (int i = 0; i < FoldersWithCollisions.Count; i++)
            {
                if(j >= indicesToRemove.Count)
                {
                    // we have reached the end of the indices to remove
                    filteredFoldersWithCollisions.RemoveAt(i - k);
                    k++;
                }
                else if(i == indicesToRemove[j])
                {
                    j++;
                }
                else            
                { 
                    filteredFoldersWithCollisions.RemoveAt(i - k);
                    k++;
                }
            }

            // Each component keeps only the folder ids absent from the filtered list; continuing
            // the example, a component with [A,B,E] becomes [A,E].
            for (int i = 0; i < FoldersToLoad.Length; i++)
            {
                FilesystemClient.FoldersInComponent adjustedFIC;
                List<string> foldersForComponent = new List<string>();
                FilesystemClient.FoldersInComponent fic = FoldersToLoad[i];
                int prevSize = fic.FolderItemIds.Length;
                for (int j2 = 0; j2 < fic.FolderItemIds.Length; j2++)
                {
                    if (!filteredFoldersWithCollisions.Contains(fic.FolderItemIds[j2]))
                    {
                        foldersForComponent.Add(fic.FolderItemIds[j2]);
                    }
                }
                // if new array is same size, don't rebuild it
                adjustedFIC = prevSize == foldersForComponent.Count ? fic : new FilesystemClient.FoldersInComponent(fic.ComponentItemId, foldersForComponent.ToArray());
                tempInitialSelections.Add(adjustedFIC);
            }
            FoldersToLoad = tempInitialSelections.ToArray();
            return;
        }

        public Nullable<Boolean> ValidateLoad(DependencyObject parent)
        {
            // populateDiscords relies on this call to refill loadProblems after clearing them.
            return ScmClientUIEnvironment.CurrentClientLoadHelper.VaildateLoad(parent, this);
        }

        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            // Tracking returns null, while a load returns the LoadResultDTO that RunCompleted
            // checks for deleted content.
            if (LoadOperation == LoadRepoOption.DO_NOT_LOAD || LoadOperation == LoadRepoOption.TRACK_STREAM)
            {
                TrackWorkspace(monitor);
            }
            else
            {
                return LoadWorkspace(monitor);
            }
            return null;
        }

        private void TrackWorkspace(IProgressMonitor monitor)
        {
            String destination = this.LoadPath;
            String taskName = LoadOperation == LoadRepoOption.DO_NOT_LOAD ? SCMUILibraryResources.LoadWizardData_operation_tracking_workspace : SCMUILibraryResources.LoadWizardData_operation_tracking_stream;
            // Only an empty path is rejected, before any progress work begins.
            if (destination == string.Empty)
            {
                throw new Exception(SCMUILibraryResources.LoadWizardData_error_destination_not_defined);
            }
            // Six units: one for closing file areas, one for the directory, two for the sync cache
            // and two for activation.
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 6);
            try
            {
                if (closeFileAreasAndSolution)
                {
                    ScmClientUIEnvironment.CurrentClientLoadHelper.CloseFileAreasAndRelated(new SubProgressMonitor(monitor, 1));
                }
                else
                {
                    // The unit is consumed even when nothing is closed, so the total still reaches
                    // six.
                    monitor.Worked(1);
                }

                if (!System.IO.Directory.Exists(destination))
                {
                    System.IO.Directory.CreateDirectory(destination);
                }
                monitor.Worked(1);

                // The copy file area is set to the destination before Activate binds the workspace
                // there, and the track event is raised only after both calls return.
                SyncCache.Instance.SetCurrentCopyFileArea(destination, new SubProgressMonitor(monitor, 2));
                FilesystemClient.DefaultInstance.Activate(destination, this.repository, workspaceItemId, new SubProgressMonitor(monitor, 2));

                FilesystemEventMediator.DefaultInstance.OnTrackWorkspace(this, this.repository.ConnectionInfo.RepositoryURI, destination, workspaceItemId);
            }
            finally
            {
                // Runs even when a step throws, ending the progress task before the exception
                // propagates.
                monitor.Done();
            }
        }


        private LoadResultDTO LoadWorkspace(IProgressMonitor monitor)
        {
            String destination = this.LoadPath;
            if (destination == string.Empty)
            {
                throw new Exception(SCMUILibraryResources.LoadWizardData_error_destination_not_defined);
            }
            // Nine units: close 1, directory 1, component refresh 1, sync cache 2, sandbox
            // subfolder 2, load 2; the refresh unit goes unreported when no working copy is
            // registered.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.LoadWizardData_operation_loading_workspace, destination), 9);
            try
            {
                if (closeFileAreasAndSolution)
                {
                    ScmClientUIEnvironment.CurrentClientLoadHelper.CloseFileAreasAndRelated(new SubProgressMonitor(monitor, 1));
                }
                else
                {
                    monitor.Worked(1);
                }

                if (!System.IO.Directory.Exists(destination))
                {
                    System.IO.Directory.CreateDirectory(destination);
                }
                monitor.Worked(1);

                // Components are refreshed only for a workspace already in the registry; a null
                // result skips this step.
                WorkspaceWorkingCopy workspaceWorkingCopy = WorkspaceRegistry.DefaultInstance.GetWorkspace(repository.ConnectionInfo.RepositoryURI, workspaceItemId);
                if (workspaceWorkingCopy != null)
                {
                    WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(workspaceWorkingCopy, true, new SubProgressMonitor(monitor, 1));
                }

                SyncCache.Instance.SetCurrentCopyFileArea(destination, new SubProgressMonitor(monitor, 2));

                // A failure to record the sandbox subfolder is traced and does not stop the load.
                try
                {
                    ParmsWorkspaceSandboxSubfolder parms = new ParmsWorkspaceSandboxSubfolder()
                    {
                        workspace = new ParmsWorkspace()
                        {
                            repositoryUrl = this.Repository.ConnectionInfo.RepositoryURI, workspaceItemId = this.WorkspaceItemId
                        },
                        subfolder = this.SandboxSubfolder
                    };
                    FilesystemClient.DefaultInstance.UpdateWorkspaceSandboxSubfolder(parms, new SubProgressMonitor(monitor, 2));
                }
                catch (Exception e)
                {
                    RTCTrace.Exception(e);
                }
                // The load-rule overload takes the rule file details instead of FoldersToLoad and
                // passes no PreserveFileTimestamps value.
                if (LoadOperation == LoadRepoOption.LOAD_USING_LOADRULE)
                {
                    return FilesystemClient.DefaultInstance.LoadWorkspace(destination, repository, workspaceItemId, UseRemoteLoadRule, LocalLoadRuleFile, LoadRuleFileContent, LoadRuleComponentId, LoadRuleFileItemId, SandboxSubfolder, PreserveLocalChanges, new SubProgressMonitor(monitor, 2));
                }
                else
                {
                    return FilesystemClient.DefaultInstance.LoadWorkspace(destination, repository, workspaceItemId, FoldersToLoad, PreserveLocalChanges, PreserveFileTimestamps,
                        SandboxSubfolder, new SubProgressMonitor(monitor, 2));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        protected override void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            // Cancellation and errors share this path; a cancellation with a null error skips the
            // detailed dialog, because null is never a TeamRepositoryException.
            if (isCancelled || error != null)
            {
                Exception exception = error;
                /// Check for TeamRepositoryException. Instead of putting all of the JSON exception detail into the 
                /// generic error box, display the individual details within a specific dialog, so that the details are easier
                /// to interpret.
                if (error is TeamRepositoryException)
                {
                    TeamRepositoryException tExcep = error as TeamRepositoryException;
                    List<String> individualMessages = ParseExceptionForDetails(tExcep.ErrorStatusData);
                    // An empty list, from children without messages, falls through to the generic
                    // handling just as null does.
                    if (individualMessages != null && individualMessages.Count > 0)
                    {
                        DetailedMultipleMessageDialog messageDialog 
                            = new DetailedMultipleMessageDialog(Parent, DialogTitle, exception.Message, individualMessages.ToArray()
                            , System.Drawing.SystemIcons.Warning, BasicMessageDialog.OK_Cancel, MessageBoxResult.OK);

                        WPFUtil.ShowModalDialog(messageDialog);
                        // Returning here skips base.RunCompleted and the loaded/unloaded event, so
                        // the detailed dialog is the only report.
                        return;
                    }
                }
                base.RunCompleted(arg, result, isCancelled, error);
                // The loaded/unloaded event is raised for the current sandbox even after a
                // failure.
                FilesystemEventMediator.DefaultInstance.OnElementsLoadedUnloaded(this, FilesystemClient.DefaultInstance.CurrentSandbox);
                return;
            }

            // Only a load produces a LoadResultDTO; tracking returns null and skips the
            // deleted-content warning.
            if ((result != null) && (result is LoadResultDTO)) {
                LoadResultDTO loadResult = result as LoadResultDTO;
                SandboxUpdateDilemmaDTO updateDilemma = loadResult.SandboxUpdateDilemma;

                if (updateDilemma != null)
                {
                    if ((updateDilemma.DeletedContentShareables != null) && (updateDilemma.DeletedContentShareables.Length > 0))
                    {
                        DisplayDeletedContentWarningMessage(updateDilemma.DeletedContentShareables);
                    }
                }
            }
            // Reached after both tracking and loading when no error or cancellation occurred.
            ScmClientUIEnvironment.CurrentClientLoadHelper.LoadCompleted(LoadOperation, LoadPath);
            FilesystemEventMediator.DefaultInstance.OnElementsLoadedUnloaded(this, FilesystemClient.DefaultInstance.CurrentSandbox);
            return;
        }

        public override Page CreateFirstPage()
        {
            if (LoadOperation == LoadRepoOption.RELOAD_OUT_OF_SYNC)
            {
                // Validation runs before the resync page is built because its constructor reads
                // loadProblems; no page exists yet, so the parent is null.
                ValidateLoad(null);
                return new LoadRepositoryWorkspaceResyncPageFn2(this);
            }
            return new LoadRepositoryWorkspacePageFn1(this);
        }

        public Page GetSecondPage()
        {
            if (LoadOperation == LoadRepoOption.RELOAD_OUT_OF_SYNC)
            {
                ValidateLoad(null);
                return new LoadRepositoryWorkspaceResyncPageFn2(this);
            }
            else if (LoadOperation == LoadRepoOption.LOAD_USING_LOADRULE)
            {
                // Load-rule mode has its own second page, and every other non-reload option shares
                // LoadRepositoryWorkspacePageFn2.
                return new LoadRepositoryWorkspaceLoadRulePageFn2(this);
            }
            else
            {
                return new LoadRepositoryWorkspacePageFn2(this);
            }
        }

        public Page GetThirdPage(Boolean canPressOk)
        {
            // canPressOk selects the conflict page, otherwise the overlap page; both receive the
            // current loadProblems list.
            if (canPressOk)
            {
                return new LoadRepositoryConflictPage(this, loadProblems);
            }
            else
            {
                return new LoadRepositoryOverlapLoadPage(this, loadProblems);
            }
        }

        public Boolean populateDiscords(object sender)
        {
            // Clearing first keeps problems from a previous validation out of the count; the
            // result is true only when validation left at least one problem.
            clearLoadProblems();
            ValidateLoad(sender as DependencyObject);
            return (loadProblems != null && loadProblems.Count > 0);
        }

        public void clearLoadProblems()
        {
            // An existing list is emptied rather than replaced, so pages already holding it see
            // the cleared contents.
            if (loadProblems == null)
            {
                loadProblems = new List<LoadProblem>();
            }
            else
            {
                loadProblems.Clear();
            }
        }

        internal void RemoveFoldersOutOfSync(List<int> indicesToRemove)
        {
            // Sorting and then removing from the highest index down keeps the remaining indices
            // valid: [2,0] on three entries removes entry 2, then entry 0, leaving the original
            // entry 1. The sort also reorders the caller's list in place.
            indicesToRemove.Sort();
            List<FilesystemClient.FoldersInComponent> tempInitialSelections = new List<FilesystemClient.FoldersInComponent>(FoldersToLoad);
            for (int i = indicesToRemove.Count - 1; i >= 0; i--)
            {
                tempInitialSelections.RemoveAt(indicesToRemove[i]);
            }
            this.FoldersToLoad = tempInitialSelections.ToArray();
        }

        private void DisplayDeletedContentWarningMessage(com.ibm.team.filesystem.rest.client.core.ShareableDTO[] deletedContents)
        {
            int counter = 0;
            string[] somethingToDisplay = new String[deletedContents.Length];
            foreach (com.ibm.team.filesystem.rest.client.core.ShareableDTO i in deletedContents)
            {
                com.ibm.team.filesystem.rest.client.core.PathDTO path = i.RelativePath;
                String result = i.SandboxPath;
                // The shown path joins SandboxPath with each relative segment in order, so
                // segments [p, q] give Combine(Combine(SandboxPath, p), q).
                foreach (string s in path.Segments)
                {
                    result = ResilientPath.Combine(result, s);
                }
                somethingToDisplay[counter++] = result;
            }

            // Uses an OK-only dialog, unlike the OK/Cancel one used for errors in RunCompleted.
            DetailedMultipleMessageDialog messageDialog = new DetailedMultipleMessageDialog(Parent, SCMUILibraryResources.CanNotLoadContentTitle,
                    SCMUILibraryResources.DeletedShareablesMessage, somethingToDisplay
                    , System.Drawing.SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK);

            WPFUtil.ShowModalDialog(messageDialog);
        }

        /// <summary>
        /// Takes the exception sent from the server, and parses it for the individual messages in the 'details' children. The focus here
        /// is to parse the exception into a form that will be more readable, when presenting it in a dialog. 
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private List<String> ParseExceptionForDetails(JSONObject data)
        {
            List<String> messages = null;
            if (data == null)
            {
                return null;
            }
            // Detail entries sit under the "-children" key; a value that is not a JSONArray
            // becomes null through the cast, and the method then returns null.
            JSONArray children = data["-children"] as JSONArray;
            /// Must have more details, otherwise we should return the exception as usual. 
            if (children == null || children.Count == 0)
            {
                return messages;
            }

            messages = new List<string>(children.Count);
            String message = null;
            // Null children, and children with a missing or empty "-message", are skipped, so the
            // list can end up empty.
            foreach (JSONObject child in children)
            {
                if (child != null)
                {
                    message = child.Get("-message") as String;
                    if (!String.IsNullOrEmpty(message))
                    {
                        messages.Add(message);
                    }
                }
            }
            return messages;
        }

        /// <summary>
        /// Checks that a file name is given and that the file exists.
        /// </summary>
        internal static Boolean IsValidFile(String file)
        {
            // A null or empty name returns false without touching the file system.
            return !String.IsNullOrEmpty(file) && System.IO.File.Exists(file);
        }
    }
}
