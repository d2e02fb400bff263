/*
 * Starts the package and wires the commands that the handlers in the other part of the class
 * serve. Initialize creates and registers the source control service first and stops there for
 * command-line builds. Otherwise it goes on to the provider set-up, option pages, extenders,
 * commands and daemon. RegisterCommands pairs each command id with its Exec and QueryStatus
 * methods through AddCommand. The shell's zombie-state change later triggers SetupBuildHandlers.
 * Exec_icmdShowHistory is the command behind Show History.
 */
using System.ComponentModel.Design;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Forms;
//filesystem namespaces
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.filesystem.ui.handlers;
//scm namespaces
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.options;
using com.ibm.team.scm.ui.preferences.pages;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.options;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.filebrowser;
//others
using System.Windows.Threading;
using System.Windows;
using EnvDTE;
using com.ibm.team.scm.ui.extender;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Microsoft.VisualStudio;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.scm.ui.resources;
using EnvDTE80;

namespace com.ibm.team.scm.ui
{
    // The start of the package: what the attributes on JazzSccProvider (JazzSccProvider.Package.cs)
    // promise is created and handed on here.
    public sealed partial class JazzSccProvider
    {
        /// <summary>
        /// Kept so that the COM event source stays alive: DTE drops the handlers of an event
        /// object that is no longer referenced.
        /// </summary>
        private BuildEvents buildEvents;

        /// <summary>
        /// Called by the shell right after the package is sited. Creates the source control
        /// provider service and registers it, installs the Visual Studio implementations and
        /// contributions (InitializeProvider), the resource property extenders, the menu commands
        /// of the command table, the shell and daemon events, and starts the daemon.
        /// </summary>
        protected override void Initialize()
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentUICulture, "Entering Initialize() of: {0}", this.ToString()));
            // The base initialization runs first, because the services read below, such as the
            // menu command service in RegisterCommands, come from the package once it is sited.
            base.Initialize();

            // ProvideService(typeof(SccProviderService)): the service the shell,
            // com.ibm.team.scm.workitem and com.ibm.team.scm.build ask for; registering the
            // provider makes it known to the source control manager.
            sccService = new SccProviderService(this);
            ((IServiceContainer)this).AddService(typeof(SccProviderService), sccService, true);
            IVsRegisterScciProvider registerScciProvider = GetService(typeof(IVsRegisterScciProvider)) as IVsRegisterScciProvider;
            // Without the registration service the provider simply is not registered here;
            // ReadSolutionProps registers it again when a controlled solution loads.
            if (registerScciProvider != null)
            {
                registerScciProvider.RegisterSourceControlProvider(GuidList.guidSccProvider);
            }

            // A command-line build gets the service only: no windows, menus or daemon.
            if (InCommandLineMode())
            {
                return;
            }

            InitializeProvider();
            // The option pages (ProvideOptionPageInCategory) are the options ScmClient works with.
            ScmClient scmClient = ScmClient.DefaultInstance;
            // Each getter returns the page the shell keeps, or a fresh one in mock mode, so later
            // changes on a page reach ScmClient.
            scmClient.ScmOptions = GetSccProviderOptions();
            scmClient.CheckinOptions = GetCheckinOptions();
            scmClient.VersionIdentifierOptions = GetVersionIdentifierOptions();
            scmClient.HistoryOptions = GetHistoryOptions();
            scmClient.AutoLockOptions = GetAutoLockOptions();
            scmClient.SearchOptions = GetSearchOptions();
            com.ibm.team.filesystem.client.operations.OpenCompareEditor.Options = GetExternalCompareOptions();
            // Must follow the creation of sccService above, because the extender provider is built
            // from it; it throws when ObjectExtenders is unavailable.
            InitializeExtender();
            RegisterCommands();
            RegisterPendingChangesFilters();
            // Started without awaiting, so Initialize finishes while the menu contributions load
            // on a background thread.
            ThreadHelper.JoinableTaskFactory.RunAsync(RegisterExternalMenuContributionsAsync);

            CoreEventsMediator.DefaultInstance.DaemonNotLoggedIn += OnDaemonNotLoggedIn;
            FilesystemEventMediator.DefaultInstance.TrackWorkspace += OnTrackWorkspace;

            // Build handlers and project-event interception need DTE, usable once the shell has
            // left its zombie state: OnShellPropertyChange does them then (or now, if it has).
            IVsShell shell = GetService(typeof(SVsShell)) as IVsShell;
            if (shell != null)
            {
                object zombie;
                // The cookie is kept for OnShellPropertyChange, which unadvises once the zombie
                // state ends.
                ErrorHandler.ThrowOnFailure(shell.AdviseShellPropertyChanges(this, out cookie));
                // If the shell has already started, the set-up runs now. It then unadvises at
                // once, so the event's later firing finds nothing to do.
                if (shell.GetProperty((int)__VSSPROPID.VSSPROPID_Zombie, out zombie) == VSConstants.S_OK && zombie is bool && !(bool)zombie)
                {
                    OnShellPropertyChange((int)__VSSPROPID.VSSPROPID_Zombie, false);
                }
            }

            // Started last, after the commands and event hooks are in place.
            StartDaemon();
        }

        /// <summary>
        /// Adds the commands of the command table (JazzSccProvider.vsct, PkgCmdIDList) with their
        /// handlers to the package's menu command service.
        /// </summary>
        private void RegisterCommands()
        {
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (mcs == null)
            {
                // Without the menu command service no command is added and no error is raised.
                return;
            }
            Guid scc = GuidList.guidSccProviderCmdSet;
            AddCommand(mcs, scc, PkgCmdIDList.icmdCheckin, Exec_icmdCheckin, QueryStatus_icmdCheckin);
            AddCommand(mcs, scc, PkgCmdIDList.icmdCheckinAll, Exec_icmdCheckinAll, QueryStatus_icmdCheckinAll);
            AddCommand(mcs, scc, PkgCmdIDList.icmdDeliver, Exec_icmdDeliver, QueryStatus_icmdDeliver);
            AddCommand(mcs, scc, PkgCmdIDList.icmdAccept, Exec_icmdAccept, QueryStatus_icmdAccept);
            AddCommand(mcs, scc, PkgCmdIDList.icmdAddToSourceControl, Exec_icmdAddToSourceControl, QueryStatus_icmdAddToSourceControl);
            AddCommand(mcs, scc, PkgCmdIDList.icmdDisconnectFromJazz, Exec_icmdDisconnectFromJazz, QueryStatus_icmdDisconnectFromJazz);
            AddCommand(mcs, scc, PkgCmdIDList.icmdPrevious, Exec_icmdPrevious, QueryStatus_icmdPrevious);
            AddCommand(mcs, scc, PkgCmdIDList.icmdRemoteFile, Exec_icmdRemoteFile, QueryStatus_icmdRemoteFile);
            AddCommand(mcs, scc, PkgCmdIDList.icmdShowHistory, Exec_icmdShowHistory, QueryStatus_icmdShowHistory);
            AddCommand(mcs, scc, PkgCmdIDList.icmdIgnore, Exec_icmdIgnore, QueryStatus_icmdIgnore);
            AddCommand(mcs, scc, PkgCmdIDList.icmdUnIgnore, Exec_icmdUnIgnore, QueryStatus_icmdUnIgnore);
            AddCommand(mcs, scc, PkgCmdIDList.icmdUndo, Exec_icmdUndo, QueryStatus_icmdUndo);
            AddCommand(mcs, scc, PkgCmdIDList.icmdMoveInRepository, Exec_icmdMoveInRepository, QueryStatus_icmdMoveInRepository);
            // Lock and unlock share one status handler, so they are always offered and enabled
            // together.
            AddCommand(mcs, scc, PkgCmdIDList.icmdLock, Exec_icmdLock, QueryStatus_icmdLockUnlock);
            AddCommand(mcs, scc, PkgCmdIDList.icmdUnlock, Exec_icmdUnlock, QueryStatus_icmdLockUnlock);
            AddCommand(mcs, scc, PkgCmdIDList.icmdRefresh, Exec_icmdRefresh, QueryStatus_icmdRefresh);
            AddCommand(mcs, scc, PkgCmdIDList.icmdAnnotate, Exec_icmdAnnotate, QueryStatus_icmdAnnotate);
            AddCommand(mcs, scc, PkgCmdIDList.icmdMoveResource, Exec_icmdMoveResource, QueryStatus_icmdMoveResource);
            AddCommand(mcs, scc, PkgCmdIDList.icmdProperties, Exec_icmdProperties, QueryStatus_icmdProperties);
            AddCommand(mcs, scc, PkgCmdIDList.icmdOpenRelatedArtifacts, Exec_icmdOpenRelatedArtifacts, QueryStatus_icmdOpenRelatedArtifacts);
            AddCommand(mcs, scc, PkgCmdIDList.icmdAddRelatedArtifacts, Exec_icmdAddRelatedArtifacts, QueryStatus_icmdAddRelatedArtifacts);
            AddCommand(mcs, scc, PkgCmdIDList.icmdRemoveRelatedArtifacts, Exec_icmdRemoveRelatedArtifacts, QueryStatus_icmdRemoveRelatedArtifacts);
            // With no status handler, the search view command keeps its default state.
            AddCommand(mcs, scc, PkgCmdIDList.icmdSearchView, ShowToolWindow_SearchView, null);
            // The searches whose results the search view shows.
            AddSearchCommand(mcs, PkgCmdIDList.icmdSearchWorkspaceStream, new SearchWorkspaceStreamHandler(this));
            AddSearchCommand(mcs, PkgCmdIDList.icmdSearchComponent, new SearchComponentHandler(this));
            AddSearchCommand(mcs, PkgCmdIDList.icmdSearchSnapshots, new SearchSnapshotsHandler(this));
            AddSearchCommand(mcs, PkgCmdIDList.icmdSearchBaselines, new SearchBaselinesHandler(this));
            AddSearchCommand(mcs, PkgCmdIDList.icmdSearchChangesets, new SearchChangesetsHandler(this));
            AddSearchCommand(mcs, PkgCmdIDList.icmdSearchFiles, new SearchFilesHandler(this));
            AddSearchCommand(mcs, PkgCmdIDList.icmdSearchLocks, new SearchLocksHandler(this));
            // The tool windows that ProvideToolWindow names, each under its own command set.
            AddCommand(mcs, GuidList.guidFilesystemClientCmdSet, PkgCmdIDList.icmdPendingChangesView, ShowToolWindow_PendingChangesView, PendingChanges_BeforeQueryStatus);
            AddCommand(mcs, GuidList.guidFilesystemClientCmdSet, PkgCmdIDList.icmdSandboxExplorer, ShowToolWindow_SandboxExplorer, SandboxExplorer_BeforeQueryStatus);
            AddCommand(mcs, GuidList.guidFilesystemClientCmdSet, PkgCmdIDList.icmdOpenLCSEditor, OpenLCSEditor, CanOpenLCSEditor);
            AddCommand(mcs, GuidList.guidScmUIHistoryViewCmdSet, PkgCmdIDList.icmdHistoryView, ShowToolWindow_HistoryView, HistoryView_BeforeQueryStatus);
            AddCommand(mcs, GuidList.guidChangeSetExplorerCmdSet, PkgCmdIDList.icmdChangeSetExplorerView, ShowToolWindow_ChangeSetExplorerView, ChangeExplorer_BeforeQueryStatus);
            AddCommand(mcs, GuidList.guidChangeSummaryCmdSet, PkgCmdIDList.icmdChangeSummaryView, ShowToolWindow_ChangeSummaryView, ChangeSummaryView_BeforeQueryStatus);
            AddCommand(mcs, GuidList.guidRepositoryFileBrowserCmdSet, PkgCmdIDList.icmdFileBrowser, ShowToolWindow_FileBrowser, RepositoryFileBrowser_BeforeQueryStatus);
        }

        private static void AddSearchCommand(OleMenuCommandService mcs, int id, AbstractSearchHandler handler)
        {
            // The handler's own execute and can-execute methods serve as the command's Exec and
            // QueryStatus.
            AddCommand(mcs, GuidList.guidSccProviderCmdSet, id, handler.CmdExecute, handler.CmdCanExecute);
        }

        private static void AddCommand(OleMenuCommandService mcs, Guid commandSet, int id, EventHandler exec, EventHandler queryStatus)
        {
            OleMenuCommand command = new OleMenuCommand(exec, new CommandID(commandSet, id));
            // Commands passed a null queryStatus get no BeforeQueryStatus handler.
            if (queryStatus != null)
            {
                command.BeforeQueryStatus += queryStatus;
            }
            mcs.AddCommand(command);
        }

        /// <summary>
        /// Hands the end of every build to SolutionBuildEventMediator (BuildEvents_OnBuildDone).
        /// </summary>
        private void SetupBuildHandlers()
        {
            DTE2 dte2 = GetDTE2();
            // A non-null buildEvents means the handler is already attached, so repeated calls do
            // not subscribe twice.
            if (dte2 == null || buildEvents != null)
            {
                return;
            }
            // The BuildEvents object is stored in the field before subscribing, so the handler
            // stays attached as long as the package holds it.
            buildEvents = dte2.Events.BuildEvents;
            buildEvents.OnBuildDone += BuildEvents_OnBuildDone;
        }

        /// <summary>
        /// Show History on the one file selected (in Solution Explorer or the editor): its
        /// properties are read from the daemon, then the history view shows the file's change
        /// sets. QueryStatus_icmdShowHistory decides when the command is offered.
        /// </summary>
        private void Exec_icmdShowHistory(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> files;
            try
            {
                // Non-recursive, with special files excluded, so selecting one item yields exactly
                // one file.
                files = GetFilesForPerformingScmOperation(false, false);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(CommonMessages.ERROR_TITLE);
                return;
            }
            if (files == null || files.Count != 1)
            {
                return;
            }
            string selectedFile = files[0];
            string fileName = ResilientPath.GetFileName(selectedFile);
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            // Progress is shown in the status bar rather than a dialog.
            new OperationRunner<object, ResourcePropertiesDTO>(new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST)).Run((object nullObj, IProgressMonitor monitor) =>
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                try
                {
                    return fsClient.GetResourcePropertiesFromOSPath(selectedFile, new SubProgressMonitor(monitor, 10));
                }
                finally
                {
                    monitor.Done();
                }
            }, null, (object nullObj, ResourcePropertiesDTO fileProperty, bool isCancelled, Exception error) =>
            {
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(CommonMessages.ERROR_TITLE, ScmUIResources.ERROR_RESOURCE_PROPERTIES, error);
                    return;
                }
                // History is offered only for a file that is both shared and has a remote version;
                // a null result gets the same message.
                if (fileProperty == null || !fileProperty.Shared || !fileProperty.Remote)
                {
                    ShowMessageForUnsharedFile(CommonMessages.ERROR_TITLE);
                    return;
                }
                // The history view is opened by ShowHistory, which reuses a matching or unpinned
                // window.
                ShowHistory(new ChangeSetsFromFile(CreateFileItemWrapperObject(fileProperty, fileName), ChangeSetsFromFile.FILE));
            });
        }
    }
}
