/*
 * Supplies the WPF command bindings for build nodes in a tree view, for lists of build results,
 * and for download and link items. Each binding pairs an Executed handler with a CanExecute
 * handler. Handlers read their target from the command parameter and do nothing for other types.
 * The parameter can be a TreeView whose SelectedItem is a BuildTreeViewItem, a definition or
 * result wrapper, an array of results, or a DownloadItem or URLItem. Work against the server is
 * split into a worker delegate and a completion delegate run by OperationRunner. The worker
 * resolves the team repository from the item's URL and calls BuildClient. The completion returns
 * on cancel, reports exceptions, and otherwise updates a tree node, opens an editor or raises a
 * BuildsEventMediator event. Requesting a build chains two runners, a server-side check and then
 * the post, and the second starts only from the first one's completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.events;
using com.ibm.team.build.feeds;
using com.ibm.team.build.menucontributions;
using com.ibm.team.build.rest;
using com.ibm.team.build.ui;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.build.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.build.resources;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.commands
{
    /// <summary>
    /// Static factory of WPF CommandBindings for the build tree, result lists and download items;
    /// each command pairs an Executed handler with a CanExecute handler, and long-running server
    /// calls go through OperationRunner with a worker delegate and a completion delegate.
    /// </summary>
    public sealed class BuildUICommandHandlers
    {
        #region Build Queue

        /// <summary>
        /// Returns a new binding each call; a control must add it to its CommandBindings before the
        /// routed ShowBuildQueue command reaches these static handlers. The Executed handler
        /// expects the TreeView itself as the command parameter, not the selected node.
        /// </summary>
        public static CommandBinding CreateShowBuildQueueCommandBinding()
        {
            return new CommandBinding(BuildUICommands.ShowBuildQueue,
                CmdExecuted_BuildQueue, CmdCanExecute_BuildQueue);
        }

        /// <summary>
        /// CanExecute is re-queried by WPF when the CommandManager requery runs, so this command
        /// turns back on after BuildResultsListView.UnderProcessing goes false and a requery
        /// happens.
        /// </summary>
        private static void CmdCanExecute_BuildQueue(Object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled while the results list view is busy, so only one results load runs at a
            // time.
            e.CanExecute = !BuildResultsListView.UnderProcessing;
        }

        /// <summary>
        /// Reads SelectedItem from the TreeView parameter and shows the queue for that node. A
        /// selection that is not a BuildTreeViewItem, or any parameter that is not a TreeView, does
        /// nothing.
        /// </summary>
        private static void CmdExecuted_BuildQueue(Object sender, ExecutedRoutedEventArgs e)
        {
            Object parm = e.Parameter;
            if (parm is TreeView)
            {
                BuildTreeViewItem item = ((TreeView)parm).SelectedItem as BuildTreeViewItem;
                if (item != null)
                    BuildUtil.ShowBuildQueue(item);
            }
            // Handled is set on every path, including when nothing was shown, so no outer binding
            // for the same command runs for this invocation.
            e.Handled = true;
        }

        #endregion Build Queue

        #region Open Build Result

        /// <summary>
        /// The parameter is expected to be an object array of selected results, so one invocation
        /// can open several editors, one per element.
        /// </summary>
        public static CommandBinding CreateOpenBuildResultCommandBinding()
        {
            return new CommandBinding(BuildUICommands.OpenBuildResult,
                CmdExecuted_OpenBuildResult, CmdCanExecute_OpenBuildResult);
        }

        private static void CmdCanExecute_OpenBuildResult(Object sender, CanExecuteRoutedEventArgs e)
        {
            // Only an array parameter enables the command; entries that are not BuildResultWrapper
            // are passed on as null and skipped by OpenBuildResult.
            e.CanExecute = (e.Parameter is object[]);
        }

        /// <summary>
        /// Opens every element of the array parameter in turn through OpenBuildResult, so a result
        /// that already has an editor gets another tabbed editor rather than a duplicate
        /// controller.
        /// </summary>
        private static void CmdExecuted_OpenBuildResult(Object sender, ExecutedRoutedEventArgs e)
        {
            Object[] objects = e.Parameter as object[];
            if (objects != null)
            {
                foreach (Object ob in objects)
                {
                    OpenBuildResult(ob as BuildResultWrapper);
                }
            }
        }

        #endregion Open Build Result

        #region Open Build Result in Browser

        /// <summary>
        /// Reuses the CanExecute handler of the editor variant, so the browser command is enabled
        /// under exactly the same rule: the parameter must be an object array.
        /// </summary>
        public static CommandBinding CreateOpenBuildResultInBrowserCommandBinding()
        {
            return new CommandBinding(BuildUICommands.OpenBuildResultInBrowser,
                CmdExecuted_OpenBuildResultInBrowser, CmdCanExecute_OpenBuildResult);
        }

        /// <summary>
        /// Opens one web page per array element through BuildUtil.OpenBuildResultWebUI. The three
        /// URL parts are joined by plain string concatenation with no separator added, so any slash
        /// has to already be part of the repository URL or BUILD_PRESENTATION_URI.
        /// </summary>
        private static void CmdExecuted_OpenBuildResultInBrowser(Object sender, ExecutedRoutedEventArgs e)
        {
            Object[] objects = e.Parameter as object[];
            if (objects != null)
            {
                foreach (Object ob in objects)
                {
                    BuildResultWrapper result = ob as BuildResultWrapper;
                    // Each selected result opens its own browser page built from repository URL,
                    // presentation path and item id.
                    BuildUtil.OpenBuildResultWebUI(result.RepositoryURL + BuildUIConstants.BUILD_PRESENTATION_URI + result.ItemId);
                }
            }
        }

        #endregion Open Build Result in Browser

        #region Open Build Result
        /// <summary>
        ///  Open a new editor or focus on existed editor
        /// </summary>
        /// <param name="br"></param>
        public static void OpenBuildResult(BuildResultWrapper br)
        {
            // A null wrapper is ignored. This lets callers hand over the result of an as-cast
            // directly, as CmdExecuted_OpenBuildResult does for array elements of other types.
            if (br != null)
            {
                // Filled by GetController: true when it had to create a controller for this item
                // id through the factory passed in, false when one was already registered.
                bool created;

                /*
                 * Find existing editor that has this Build Result or create a new one.
                 * 
                 * Find the editor (based on Build Result id) or create a new editor
                 * for the specified Build Result
                 */
                RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(
                                                                                                  null,
                                                                                                  br.ItemId,
                                                                                                  out created,
                                                                                                  BuildResultEditViewControllerFactory.DefaultInstance
                                                                                                 );

                // A newly created controller opens its own editor; an existing one is given a new
                // tabbed editor whose icon reflects whether the result is personal.
                if (created)
                {
                    controller.ShowEditor();
                }
                else
                {
                    // Create an icon based on public/personal status of the build result
                    Uri imageURI = null;
                    if (br.PersonalBuild)
                    {
                        imageURI = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_RESULT_PERSONAL);
                    }
                    else
                    {
                        imageURI = BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON);
                    }
                    // The result's Label becomes the tab title and the wrapper is passed along
                    // with the chosen icon, so an existing controller can show the same result in
                    // another tab.
                    controller.CreateTabbedEditor(br.Label, imageURI, br);
                }
            }
        }

        #endregion Open Build Result

        #region Request Build

        /// <summary>
        /// The request is a three-stage flow. A modal dialog collects options, a worker asks the
        /// server whether the request is acceptable, and a second worker posts it only if the check
        /// and any user confirmation allow it.
        /// </summary>
        public static CommandBinding CreateRequestBuildCommandBinding()
        {
            return new CommandBinding(BuildUICommands.RequestBuild,
                CmdExecuted_RequestBuilds, CmdCanExecute_RequestBuilds);
        }

        /// <summary>
        /// Enabled only when the parameter is a definition wrapper; a TreeView or result parameter
        /// leaves the command disabled.
        /// </summary>
        private static void CmdCanExecute_RequestBuilds(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (e.Parameter is BuildDefinitionWrapper);
        }

        /// <summary>
        /// Shows the request dialog for the definition and, on confirmation, packages its answers
        /// and starts the check runner. The actual post happens later in PostNewRequest, after this
        /// handler has returned.
        /// </summary>
        private static void CmdExecuted_RequestBuilds(Object sender, ExecutedRoutedEventArgs e)
        {
            // The try/finally marks the command handled even if creating the dialog or starting
            // the runner throws, while the exception itself still propagates to the caller.
            try
            {
                BuildDefinitionWrapper defintion = e.Parameter as BuildDefinitionWrapper;

                if (defintion != null)
                {
                    RequestBuild requestBuildWindow = RequestBuildProvider.BuildProvider.GetRequestBuild(null, defintion);
                    WPFUtil.ShowModalDialog(requestBuildWindow);

                    // DialogResult is a nullable bool, so only an explicit true confirms the
                    // request.
                    if (requestBuildWindow.DialogResult == true)
                    {
                        // Dispatcher.CurrentDispatcher is the dispatcher of the thread running
                        // this handler. For a command raised from the UI, that is the UI
                        // dispatcher that hosts the status bar progress.
                        OperationRunner<BuildReqDataWrapper, BuildRequestCheckingResultDTO> checkRunner =
                                          new OperationRunner<BuildReqDataWrapper, BuildRequestCheckingResultDTO>(
                                            new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, BuildUIResourceUtil.RequestBuildTitle));

                        // The personal flag and the added, changed and removed properties are
                        // copied out of the dialog into the wrapper. The check and post steps then
                        // read everything from this one object rather than from the closed dialog.
                        BuildReqDataWrapper data = new BuildReqDataWrapper(defintion)
                        {
                            PersonalBuild = requestBuildWindow.IsPersonalBuild(),
                            NewModifiedProperties = requestBuildWindow.GetNewModifiedProperties(),
                            RemovedProperties = requestBuildWindow.GetRemovedProperties()
                        };

                        // The same data object goes to CheckBuildRequest as its argument and then
                        // to PostNewRequest, which hands it on unchanged to the posting runner.
                        checkRunner.Run(CheckBuildRequest, data, PostNewRequest);
                    }
                }
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Worker for the pre-request check. It resolves the repository from argument.RepoURL and
        /// asks the server about a request for the definition's item id. The returned DTO carries a
        /// checking result string and error codes that CanRequestBuild interprets.
        /// </summary>
        private static BuildRequestCheckingResultDTO CheckBuildRequest(BuildReqDataWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // BeginWork returns the monitor to report on, and it replaces the parameter so
                // that Worked and Done below go to it. The declared total is 100 ticks, of which
                // 50 are reported after the lookup.
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                        BuildUIResourceUtil.RequestBuildTitle,
                                                        100);
                // Repository lookup is counted as half the progress; a null repository skips the
                // check and returns null, which CanRequestBuild treats as allowed.
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepoURL);
                monitor.Worked(50);

                if (repository != null)
                {
                    // The check is keyed by the wrapped definition's ItemId, while the messages
                    // built later use DefintionID, so the two identifiers play different roles.
                    return BuildClient.DefaultInstance.BuildRequestCheck(repository, argument.Wrapper.ItemId);
                }
                else
                {
                    // With no repository, the monitor is checked for cancellation before the
                    // method falls through to return null.
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
            }
            finally
            {
                // Done runs on every path, including the early return of the server's answer and
                // any exception from the lookup or the check.
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Completion of the check run and the gate for the second runner. Only when
        /// CanRequestBuild returns true is a new runner created to post the request.
        /// </summary>
        private static void PostNewRequest(
                                    BuildReqDataWrapper argument,
                                    BuildRequestCheckingResultDTO response,
                                    bool iscanceled,
                                    Exception exception)
        {
            // A cancelled check posts nothing and a failed one shows its error; otherwise the
            // response content decides whether the request is posted.
            if (iscanceled)
            {
                return;
            }
            else if (exception != null)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.RequestBuildTitle, BuildUIResourceUtil.ErrorRequestingBuild, exception);
                return;
            }
            // CanRequestBuild may show an error dialog or a Yes/No prompt before it returns; it
            // runs from the completion callback, and the outcome decides whether a post happens at
            // all.
            if (CanRequestBuild(response, argument.DefintionID))
            {
                // A separate runner with its own status bar viewer is used for the post. The check
                // runner has already finished by the time its completion runs, so the two
                // operations never overlap for one request.
                OperationRunner<BuildReqDataWrapper, object> runner =
                               new OperationRunner<BuildReqDataWrapper, object>(
                                  new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, BuildUIResourceUtil.RequestBuildTitle));

                // NewBuildRun posts the request, and NewBuildCompleted opens the results view once
                // the post completes without error or cancel.
                runner.Run(NewBuildRun, argument, NewBuildCompleted);
            }
        }

        /// <summary>
        /// Returns whether the request should be posted. ERROR shows a message and blocks, WARNING
        /// defers to the user's Yes/No answer, and any other non-empty string lets the request
        /// through.
        /// </summary>
        private static bool CanRequestBuild(BuildRequestCheckingResultDTO response, String defintionID)
        {
            // A null or empty checking result means no objection, so the request goes ahead.
            if (response != null &&
                !String.IsNullOrEmpty(response.CheckingResult))
            {
                // Matching uses exact, case-sensitive string cases. For example, a checking result
                // of "Error" in different case matches neither case and falls to the default, so
                // the request is allowed.
                switch (response.CheckingResult)
                {
                    case "ERROR":
                        HandleCheckingError(response, defintionID);
                        return false;
                    case "WARNING":
                        // Warnings let the user decide; the default answer is No.
                        return HandleCheckingWarning(response, defintionID);
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows a modal error for a rejected request. The text is picked from the first error code
        /// and formatted with the definition id as its only argument.
        /// </summary>
        private static void HandleCheckingError(BuildRequestCheckingResultDTO response, String defintionID)
        {
            String reqString =  BuildUIResourceUtil.ErrorRequestingBuild;

            if (response.ErrorCodes != null && response.ErrorCodes.Length > 0)
            {
                // Only the first error code chooses the message; unknown codes fall back to the
                // generic request error text.
                switch (response.ErrorCodes[0])
                {
                    // For example, a response whose first code is NO_SUPPORT_ENGINES shows the
                    // NO_SUPPORTING_ENGINES text formatted with the definition id, even if later
                    // codes in the array differ.
                    case "NO_SUPPORT_ENGINES":
                        reqString = String.Format(BuildUIResourceUtil.NO_SUPPORTING_ENGINES, defintionID);
                        break;
                    case "NO_ENGINES_SUPPORT_REQUESTS":
                        reqString = String.Format(BuildUIResourceUtil.NO_ENGINES_SUPPORT_REQUESTS, defintionID);
                        break;
                    default:
                        break;
                }
            }

            // The error dialog is shown with no owner window, and the caller returns false right
            // after it closes.
            MessageDetails messageDetails = new MessageDetails(reqString);
            MessageDialog.Error(null, BuildUIResourceUtil.RequestBuildTitle, messageDetails);
        }

        /// <summary>
        /// Builds the warning text from every error code and asks the user whether to continue;
        /// returns true only for an explicit Yes.
        /// </summary>
        private static bool HandleCheckingWarning(BuildRequestCheckingResultDTO response, String defintionID)
        {
            StringBuilder resp = new StringBuilder();

            if (response.ErrorCodes != null)
            {
                // Every known warning code adds one line; unknown codes add nothing, so the Yes/No
                // prompt can end up with empty text.
                for (int index = 0; index < response.ErrorCodes.Length; index++)
                {
                    // Unlike the error path, every code is examined. For example, codes
                    // BUILD_ALREADY_IN_PROGRESS and REQUEST_ALREADY_IN_QUEUE produce two lines,
                    // each formatted with the definition id, in array order.
                    switch (response.ErrorCodes[index])
                    {
                        case "ENGINES_NOT_PROCESSING":
                            resp.AppendLine(String.Format(BuildUIResourceUtil.ENGINES_NOT_PROCESSING, defintionID));
                            break;
                        case "BUILD_ALREADY_IN_PROGRESS":
                            resp.AppendLine(String.Format(BuildUIResourceUtil.BUILD_ALREADY_IN_PROGRESS, defintionID));
                            break;
                        case "REQUEST_ALREADY_IN_QUEUE":
                            resp.AppendLine(String.Format(BuildUIResourceUtil.REQUEST_ALREADY_IN_QUEUE, defintionID));
                            break;
                        default:
                            break;
                    }
                }
            }

            MessageBoxResult result = MessageDialog.YesNo(null,
                                      BuildUIResourceUtil.RequestBuildTitle,
                                      resp.ToString(),
                                      MessageBoxResult.No);

            // Any answer other than Yes, including closing the prompt, returns false and no post
            // is started.
            return (result == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Worker that posts the request using the personal flag and property changes captured from
        /// the dialog. Its return value is always null, and completion looks only at the cancel
        /// flag and the exception.
        /// </summary>
        private static Object NewBuildRun(BuildReqDataWrapper argument, IProgressMonitor monitor)
        {
            // The total is 100 ticks; only 50 are reported, after the lookup, before Done closes
            // the monitor in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                    BuildUIResourceUtil.RequestBuildTitle,
                                                    100);
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepoURL);
            monitor.Worked(50);

            try
            {
                // With a null repository nothing is posted, but the method still reaches the
                // cancel check and the pause, and completes without an exception.
                if (repository != null)
                {
                    BuildClient.DefaultInstance.PostBuildRequest(repository,
                                                                 argument.DefintionID,
                                                                 argument.PersonalBuild,
                                                                 argument.NewModifiedProperties,
                                                                 argument.RemovedProperties);
                }
                // A cancel requested while the post was running is observed here, before the
                // pause, so the completion sees the operation as cancelled.
                ProgressMonitorUtil.CheckCancel(monitor);
                // The worker blocks for 10 seconds after posting, before completion opens the
                // results view.
                Thread.Sleep(10000);
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        private static void NewBuildCompleted(BuildReqDataWrapper argument, Object result, bool isCanceled, Exception exception)
        {
            // Failure or cancellation should not result in result completed.
            if (isCanceled)
            {
                return;
            }
            else if (exception != null)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.RequestBuildTitle, BuildUIResourceUtil.ErrorRequestingBuild, exception);
                return;
            }
            // After a successful request the results view is opened for the definition, not for
            // the new build result.
            BuildUtil.ShowBuildResults(argument.Wrapper);
        }

        #endregion Request Build

        #region Build Activity

        /// <summary>
        /// Shares the UnderProcessing rule with the queue and results commands, so activity cannot
        /// be opened while a results list is loading.
        /// </summary>
        public static CommandBinding CreateShowBuildActivityCommandBinding()
        {
            return new CommandBinding(BuildUICommands.ShowBuildActivity,
                CmdExecuted_BuildActivity, CmdCanExecute_BuildActivity);
        }

        private static void CmdCanExecute_BuildActivity(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !BuildResultsListView.UnderProcessing;
        }

        /// <summary>
        /// Same parameter handling as the queue command: a TreeView parameter's selected
        /// BuildTreeViewItem is shown, and anything else only marks the event handled.
        /// </summary>
        private static void CmdExecuted_BuildActivity(Object sender, ExecutedRoutedEventArgs e)
        {
            Object parm = e.Parameter;
            if (parm is TreeView)
            {
                BuildTreeViewItem item = ((TreeView)parm).SelectedItem as BuildTreeViewItem;
                if (item != null)
                    BuildUtil.ShowBuildActivity(item);
            }
            e.Handled = true;
        }

        #endregion Build Activity

        #region Refresh Build Items

        /// <summary>
        /// Six refresh commands bind to the same two handlers. The refresh strategy is picked from
        /// the selected node's type, not from which command fired, so binding the definition
        /// command to a folder node still reloads the folder.
        /// </summary>
        public static CommandBinding CreateRefreshBuildDefinitionCommandBinding()
        {
            return new CommandBinding(BuildUICommands.RefreshBuildDefinition,
                CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        public static CommandBinding CreateRefreshBuildDefinitionChildFolderCommandBinding()
        {
            return new CommandBinding(BuildUICommands.RefreshBuildDefinitionChildFolder,
                CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        public static CommandBinding CreateRefreshBuildEngineCommandBinding()
        {
            return new CommandBinding(BuildUICommands.RefreshBuildEngine,
                CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        public static CommandBinding CreateRefreshBuildsFolderCommandBinding()
        {
            return new CommandBinding(BuildUICommands.RefreshBuildsFolder,
                CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        public static CommandBinding CreateRefreshBuildsDefFolderCommandBinding()
        {
            return new CommandBinding(BuildUICommands.RefreshBuildDefinitionFolder,
                CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        public static CommandBinding CreateRefreshBuildsEngFolderCommandBinding()
        {
            return new CommandBinding(BuildUICommands.RefreshBuildEngineFolder,
                CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        /// <summary>
        /// Always enabled; parameters that are not a TreeView with a BuildTreeViewItem selection
        /// are filtered out in CmdExecuted_Refresh.
        /// </summary>
        private static void CmdCanExecute_Refresh(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Refreshes the selected node of the TreeView parameter. The tree itself is passed down as
        /// the DependencyObject whose dispatcher carries the progress and the node updates.
        /// </summary>
        private static void CmdExecuted_Refresh(Object sender, ExecutedRoutedEventArgs e)
        {
            Object parm = e.Parameter;
            if (parm is TreeView)
            {
                TreeView treeView = ((TreeView)parm);
                BuildTreeViewItem item = treeView.SelectedItem as BuildTreeViewItem;
                if (item != null)
                {
                    BuildTreeItemType treeItemType = item.Type;

                    // Engines and definitions are refetched through their own workers so status,
                    // name and icon update; every other node type is reloaded through its data
                    // provider.
                    switch (treeItemType)
                    {
                        case BuildTreeItemType.BUILD_ENGINE:
                            // The as-cast yields null when the node's Handle is not an engine
                            // wrapper, and RefreshBuildEngine then returns without starting
                            // anything.
                            BuildUICommandHandlers.RefreshBuildEngine(item.Handle as BuildEngineWrapper, treeView, item);
                            break;
                        case BuildTreeItemType.BUILD_DEFINITION:
                            // This calls the DependencyObject overload, which takes the tree's
                            // dispatcher, so progress shows on the status bar rather than in the
                            // hidden viewer.
                            BuildUICommandHandlers.RefreshBuildDefinition(item.Handle as BuildDefinitionWrapper, treeView, item);
                            break;
                        default:
                            // Nodes other than engines and definitions, such as folders, are
                            // reloaded through the data provider that BuildUIPackage returns for
                            // this item, using the tree's dispatcher.
                            BuildUtil.RefreshBuildTreeItem(
                                        item,
                                        BuildUIPackage.GetDataProvider(item),
                                        treeView.Dispatcher);
                            break;
                    }
                }
            }
            e.Handled = true;
        }


        #endregion Refresh Build Items

        #region Refresh Build Engine

        /// <summary>
        /// Starts an asynchronous refresh of one engine node. The wrapper and the node travel
        /// together in a BuildEngineTreeItemWrapper so the completion knows which node to rename
        /// and re-icon.
        /// </summary>
        private static void RefreshBuildEngine(
                                BuildEngineWrapper wrapper,
                                DependencyObject dependencyObject,
                                BuildTreeViewItem item)
        {
            // A null wrapper starts no runner and leaves the node as it is.
            if (wrapper == null)
            {
                return;
            }
            // VsStatusbarProgressViewer is given the DependencyObject itself here, unlike the
            // definition refresh, which passes a Dispatcher.
            OperationRunner<BuildEngineTreeItemWrapper, List<BuildEngineWrapper>> runner =
                         new OperationRunner<BuildEngineTreeItemWrapper, List<BuildEngineWrapper>>(
                         new VsStatusbarProgressViewer(dependencyObject, BuildUIResources.FetchingBuildData));

            runner.Run(WorkerRunEngineRefresh,
                       new BuildEngineTreeItemWrapper(wrapper, item),
                       WorkerCompletedRefreshBuildEngine);
        }

        /// <summary>
        /// Fetches every engine of the wrapper's owning project area. The completion then picks out
        /// the engine being refreshed, so one refresh costs a whole project-area listing.
        /// </summary>
        private static List<BuildEngineWrapper> WorkerRunEngineRefresh(BuildEngineTreeItemWrapper argument, IProgressMonitor monitor)
        {

            // The total is 110, but only 50 ticks are reported, after the repository lookup; the
            // engine listing reports none before Done.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                    BuildUIResources.FetchingBuildData,
                                                    110);
            try
            {
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.Wrapper.RepositoryURL);
                monitor.Worked(50);
                if (repository != null)
                {
                    return BuildClient.DefaultInstance.GetEngines(
                                                       repository,
                                                       argument.Wrapper.OwningProjectArea);

                }
                else
                {
                    // With no repository, the method checks for cancellation and then returns
                    // null, which the completion treats as nothing to update.
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
            return null;
        }

        /// <summary>
        /// Completion that updates the node's name and icon from the engine's current status. The
        /// try/catch also reports exceptions thrown while touching the tree item, not only those
        /// from the worker.
        /// </summary>
        private static void WorkerCompletedRefreshBuildEngine(
                                BuildEngineTreeItemWrapper argument,
                                List<BuildEngineWrapper> result,
                                bool isCanceled,
                                Exception exception)
        {
            try
            {
                // Failure or cancellation should not result in result completed.
                if (isCanceled)
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResources.FetchingBuildData, BuildUIResources.ErrorFetchingBuildData, exception);
                    return;
                }
                BuildEngineWrapper engine = null;
                if (result != null)
                {
                    // The engine list is for the whole project area; the refreshed engine is
                    // matched by ItemId, and if it is no longer present the tree item is left
                    // unchanged.
                    foreach (BuildEngineWrapper item in result)
                    {
                        if (item.ItemId.Equals(argument.Wrapper.ItemId))
                        {
                            engine = item;
                            break;
                        }
                    }
                    if (engine != null && argument.Item != null)
                    {
                        // The display string combines the engine Id with its EngineStatus, so a
                        // status change shows in the node label as well as in the icon chosen
                        // below.
                        argument.Item.Name = BuildUtil.GetEngineDisplayString(engine.Id, engine.EngineStatus);
                        // A stopping engine gets the warning icon; every other status uses the
                        // normal engine icon.
                        argument.Item.Icon = engine.EngineStatus == BuildEngineStatusType.STOPPING
                            ? BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_WARN_ICON)
                            : BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_ICON);
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, e);
            }
        }

        #endregion Refresh Build Engine

        #region Refresh Build Def

        /// <summary>
        /// Convenience overload that takes the dispatcher from a UI element. Callers without an
        /// element use the Dispatcher overload and pass null, which selects the hidden progress
        /// viewer.
        /// </summary>
        internal static void RefreshBuildDefinition(
                                BuildDefinitionWrapper wrapper,
                                DependencyObject dependencyObject,
                                TreeItem item)
        {
            BuildUICommandHandlers.RefreshBuildDefinition(wrapper,
                                   dependencyObject.Dispatcher,
                                   item);
        }

        /// <summary>
        /// Starts an asynchronous refresh of one definition node. It accepts any TreeItem, since
        /// the completion uses only Clear, Icon and Name, so callers outside the build tree can
        /// reuse it.
        /// </summary>
        internal static void RefreshBuildDefinition(
                                BuildDefinitionWrapper wrapper,
                                Dispatcher dispatcher,
                                TreeItem item)
        {
            // A null wrapper starts nothing, so the node keeps its current name, icon and
            // children.
            if (wrapper == null)
            {
                return;
            }

            IProgressViewer viewer;
            // A null dispatcher means no UI to report to, so progress is swallowed by a hidden
            // viewer.
            if (dispatcher == null)
            {
                viewer = new HiddenProgressViewer();

            } else {
                viewer = new VsStatusbarProgressViewer(dispatcher, BuildUIResources.FetchingBuildResults);

            }

            OperationRunner<BuildDefinitionTreeItemWrapper, BuildDefinitionStatusWrapper> runner =
                         new OperationRunner<BuildDefinitionTreeItemWrapper, BuildDefinitionStatusWrapper>(viewer);

            // The worker and completion receive the wrapper and node paired in one
            // BuildDefinitionTreeItemWrapper, so several refreshes can run at once without sharing
            // state.
            runner.Run(WorkerRunDefinitionRefresh,
                       new BuildDefinitionTreeItemWrapper(wrapper, item),
                       WorkerCompletedRefreshBuildDef);
        }

        /// <summary>
        /// Fetches the definition's status record in reduced profile. Only its Name and LastStatus
        /// are used by the completion to update the node.
        /// </summary>
        private static BuildDefinitionStatusWrapper WorkerRunDefinitionRefresh(BuildDefinitionTreeItemWrapper argument, IProgressMonitor monitor)
        {

            monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                    BuildUIResources.FetchingBuildResults,
                                                    110);
            try
            {
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.Wrapper.RepositoryURL);
                monitor.Worked(50);
                if (repository != null)
                {
                    // The sub-monitor takes 50 of the 110 ticks, on top of the 50 already reported
                    // for the repository lookup.
                    return BuildClient.DefaultInstance.GetBuildDefinitionStatusRecordsInReducedProfile(
                                                                repository,
                                                                argument.Wrapper.ItemId,
                                                                new SubProgressMonitor(monitor, 50));

                }
                else
                {
                    // With no repository, the cancel check runs and null is returned; the
                    // completion then skips the update because result is null.
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
            return null;
        }

        /// <summary>
        /// Completion for a definition refresh. It updates the node only when both the status
        /// record and the tree item are present, and reports exceptions from the update as a fetch
        /// error.
        /// </summary>
        private static void WorkerCompletedRefreshBuildDef(
                                BuildDefinitionTreeItemWrapper argument,
                                BuildDefinitionStatusWrapper result,
                                bool isCanceled,
                                Exception exception)
        {
            try
            {
                // Failure or cancellation should not result in result completed.
                if (isCanceled)
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);
                    return;
                }
                if (result != null && argument.Item != null)
                {
                    // The item's children are cleared before the new icon and name are set, so
                    // they reload on next expansion instead of showing stale results.
                    argument.Item.Clear();
                    // The icon comes from LastStatus, so the outcome of the definition's latest
                    // build is visible on the node without expanding it.
                    argument.Item.Icon = BuildUtil.GetDefinitionIcon(result.LastStatus);
                    argument.Item.Name = result.Name;
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, e);
            }
        }

        #endregion Refresh Build Def

        #region Show Build Results

        /// <summary>
        /// Engine results reuse CmdExecuted_Results, so what is shown depends on whether the
        /// parameter is a definition wrapper or a TreeView selection.
        /// </summary>
        public static CommandBinding CreateShowBuildResultsForEngineCommandBinding()
        {
            return new CommandBinding(BuildUICommands.ShowBuildResultsForEngine,
                CmdExecuted_Results, CmdCanExecute_BuildResultsForEngine);
        }

        private static void CmdCanExecute_BuildResultsForEngine(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !BuildResultsListView.UnderProcessing;
        }

        public static CommandBinding CreateShowBuildResultsCommandBinding()
        {
            return new CommandBinding(BuildUICommands.ShowBuildResults,
                CmdExecuted_Results, CmdCanExecute_Results);
        }

        private static void CmdCanExecute_Results(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !BuildResultsListView.UnderProcessing;
        }

        /// <summary>
        /// Accepts either a definition wrapper, as from a list, or a TreeView whose selected node
        /// is used. The wrapper test comes first, so a wrapper parameter never reaches the tree
        /// path.
        /// </summary>
        private static void CmdExecuted_Results(Object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is BuildDefinitionWrapper)
            {
                BuildUtil.ShowBuildResults(e.Parameter as BuildDefinitionWrapper);
            }
            else
            {
                Object parm = e.Parameter;
                if (parm is TreeView)
                {
                    BuildTreeViewItem item = ((TreeView)parm).SelectedItem as BuildTreeViewItem;
                    if (item != null)
                        BuildUtil.ShowBuildResults(item);
                }
            }
            e.Handled = true;
        }

        #endregion Show Build Results

        #region Open Latest Build Details

        /// <summary>
        /// Always enabled; parameters that are not definition wrappers are dropped in the Executed
        /// handler.
        /// </summary>
        private static void CmdCanExecute_BuildDetails(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Opens the latest result of a definition parameter. Passing null as the DependencyObject
        /// makes ShowLatestBuildResult report progress on the calling thread's dispatcher.
        /// </summary>
        private static void CmdExecuted_BuildDetails(Object sender, ExecutedRoutedEventArgs e)
        {
            Object parm = e.Parameter;
            if (e.Parameter is BuildDefinitionWrapper)
            {
                BuildUICommandHandlers.ShowLatestBuildResult(e.Parameter as BuildDefinitionWrapper, null);
            }
            e.Handled = true;
        }

        #endregion Open Latest Build Details

        #region Show Tagged Build Results

        /// <summary>
        /// The search command shares the UnderProcessing rule because it opens a results list for
        /// the chosen tag.
        /// </summary>
        public static CommandBinding CreateSearchTaggedBuildDetailsCommandBinding()
        {
            return new CommandBinding(BuildUICommands.SearchForTaggedBuilds,
                CmdExecuted_SearchTaggedBuild, CmdCanExecute_SearchTaggedBuild);
        }

        private static void CmdCanExecute_SearchTaggedBuild(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !BuildResultsListView.UnderProcessing;
        }

        /// <summary>
        /// Asks for a tag and shows the definition's results for it; any other parameter type, or a
        /// dialog that is not confirmed, leads to nothing but Handled.
        /// </summary>
        private static void CmdExecuted_SearchTaggedBuild(Object sender, ExecutedRoutedEventArgs e)
        {
            Object parm = e.Parameter;
            if (e.Parameter is BuildDefinitionWrapper)
            {
                // The tag dialog starts empty; the search runs only when it is confirmed and
                // returns a tag.
                SelectBuildTag selectTag = new SelectBuildTag(null, "");
                WPFUtil.ShowModalDialog(selectTag);
                if (selectTag.DialogResult == true && selectTag.GetTag() != null)
                {
                    BuildUtil.ShowBuildResultsWithTag(e.Parameter as BuildDefinitionWrapper, selectTag.GetTag());
                }
            }
            e.Handled = true;
        }
        #endregion Show Tagged Build Results

        #region Open Latest Build Details

        /// <summary>
        /// Binds OpenLatestBuildDetails to CmdExecuted_BuildDetails, which expects a definition
        /// wrapper as the parameter.
        /// </summary>
        public static CommandBinding CreateOpenLatestBuildDetailsCommandBinding()
        {
            return new CommandBinding(BuildUICommands.OpenLatestBuildDetails,
                CmdExecuted_BuildDetails, CmdCanExecute_BuildDetails);
        }

        /// <summary>
        /// Retrieve latest build result and open it
        /// </summary>
        public static void ShowLatestBuildResult(
                                BuildDefinitionWrapper wrapper,
                                DependencyObject dependencyObject)
        {
            // A null wrapper returns at once; no runner starts and no no-builds message is shown.
            if (wrapper == null)
            {
                return;
            }

            // Progress goes to the element's dispatcher when one is given, otherwise to the
            // dispatcher of the calling thread.
            OperationRunner<BuildDefinitionWrapper, List<BuildResultWrapper>> buildResultsRunner =
                                          new OperationRunner<BuildDefinitionWrapper, List<BuildResultWrapper>>(
                                               new VsStatusbarProgressViewer(
                                                    dependencyObject != null ? dependencyObject.Dispatcher : Dispatcher.CurrentDispatcher,
                                                    BuildUIResources.FetchingBuildResults));

            // The worker returns all results of the definition; choosing the latest happens in the
            // completion.
            buildResultsRunner.Run(WorkerRunGetLatetBuildResult,
                                   wrapper,
                                   WorkerCompletedetLatetBuildResult);
        }

        /// <summary>
        /// Fetches the definition's results in reduced profile by its ItemId, passing true as the
        /// third argument unchanged to the client.
        /// </summary>
        private static List<BuildResultWrapper> WorkerRunGetLatetBuildResult(BuildDefinitionWrapper argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                    BuildUIResources.FetchingBuildResults,
                                                    110);
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);

            monitor.Worked(50);
            // On a null repository the monitor is finished here; on the success path this method
            // never calls Done itself.
            if (repository != null)
            {
                //Get small profile
                return BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(repository, argument.ItemId, true);
            }
            else
            {
                ProgressMonitorUtil.CheckCancel(monitor);
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Completion that opens the result with the greatest StartTime. The finally block runs
        /// after the early returns too, so a cancel or a reported error is also followed by the
        /// no-builds message, since lastBR is still null then.
        /// </summary>
        private static void WorkerCompletedetLatetBuildResult(
                                BuildDefinitionWrapper argument,
                                List<BuildResultWrapper> result,
                                bool isCanceled,
                                Exception exception)
        {
            BuildResultWrapper lastBR = null;

            try
            {
                // Failure or cancellation should not result in result completed.
                if (isCanceled)
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);
                    return;
                }

                if (result != null)
                {
                    //find the latest Build result
                    long latestBuild = -1;

                    foreach (BuildResultWrapper b in result)
                    {
                        // The strict comparisons exclude Int64.MaxValue and keep the first of
                        // equal times. For example, StartTimes 100, 300 and 300 pick the first
                        // 300, and a list holding only Int64.MaxValue picks nothing.
                        if (b.StartTime > latestBuild &&
                            b.StartTime < Int64.MaxValue)
                        {
                            lastBR = b;
                            latestBuild = b.StartTime;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, e);
            }
            finally
            {
                // A result without an ItemId cannot be located by the editor manager, so it is
                // treated as no build found.
                if (lastBR != null && lastBR.ItemId != null)
                {
                    // The latest result goes through OpenBuildResult, so an editor already open
                    // for it gets another tabbed editor rather than a second controller.
                    OpenBuildResult(lastBR);
                }
                else
                {
                    MessageDialog.Info(null, BuildUIResources.NoBuildsFound, BuildUIResources.NoBuildsFoundForDefiniton);
                }
            }
        }
        #endregion Open Latest Build Details

        #region Copy Build Results
        /// <summary>
        /// Enabled only for a single result wrapper, not for an array of selected results.
        /// </summary>
        public static CommandBinding CreateCopyBuildResultCommandBinding()
        {
            return new CommandBinding(BuildUICommands.CopyBuildResult,
                CmdExecuted_CopyBuildResult, CmdCanExecute_CopyBuildResult);
        }

        private static void CmdCanExecute_CopyBuildResult(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (e.Parameter is BuildResultWrapper);
        }

        /// <summary>
        /// Copies a result's label text with its link. Any exception, such as the
        /// UriFormatException that new Uri throws for a malformed address, is shown in an error
        /// dialog.
        /// </summary>
        private static void CmdExecuted_CopyBuildResult(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;
                if (wrapper != null)
                {
                    String bldResultString;
                    Uri bldResultURL;
                    // GetCopyStrings itself puts the label text and its link on the clipboard; the
                    // out values are not used here.
                    GetCopyStrings(wrapper, out bldResultString, out bldResultURL);
                }
            }
            catch (Exception exc)
            {
                MessageDetails messageDetails = new MessageDetails(exc.Message);
                MessageDialog.Error(CommonMessages.ERROR_TITLE, messageDetails);
            }
        }
        /// <summary>
        /// The URL variant requires the same single result wrapper parameter as the label copy.
        /// </summary>
        public static CommandBinding CreateCopyBuildResultUrlCommandBinding()
        {
            return new CommandBinding(BuildUICommands.CopyBuildResultUrl,
                CmdExecuted_CopyBuildResultUrl, CmdCanExecute_CopyBuildResultUrl);
        }

        private static void CmdCanExecute_CopyBuildResultUrl(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (e.Parameter is BuildResultWrapper);
        }

        /// <summary>
        /// Copies the result's URL as text after GetCopyStrings has built it. The same text-to-link
        /// map is passed again so the clipboard helper receives the link pair with the URL text.
        /// </summary>
        private static void CmdExecuted_CopyBuildResultUrl(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;
                if (wrapper != null)
                {
                    String bldResultString;
                    Uri bldResultURL;
                    Dictionary<String, Uri> parms = GetCopyStrings(wrapper, out bldResultString, out bldResultURL);
                    // The URL copy replaces the label text that GetCopyStrings has just placed on
                    // the clipboard.
                    ClipboardUtils.CopyToClipboard(bldResultURL.ToString(), parms);
                }
            }
            catch (Exception exc)
            {
                MessageDetails messageDetails = new MessageDetails(exc.Message);
                MessageDialog.Error(CommonMessages.ERROR_TITLE, messageDetails);
            }
        }

        /// <summary>
        /// Builds the display text and URI for a result, copies the text with a one-entry
        /// text-to-link map, and returns the map. With a null wrapper, both out values stay null,
        /// the map is empty and the clipboard is not touched.
        /// </summary>
        private static Dictionary<String, Uri> GetCopyStrings(BuildResultWrapper wrapper, out String bldResultString, out Uri bldResultURL)
        {
            // Holds the single text-to-link pair handed to the clipboard helper alongside the
            // plain text.
            Dictionary<String, Uri> parms = new Dictionary<String, Uri>(1);
            bldResultString = null;
            bldResultURL = null;

            if (wrapper != null)
            {
                // Display text is the definition id and the result label separated by a space, for
                // example "nightly 20" for definition "nightly" and label "20".
                bldResultString = String.Format("{0} {1}", wrapper.BuildDefinitonId, wrapper.Label);
                // new Uri throws UriFormatException if the concatenated string is not an absolute
                // URI; both callers catch it and show the message in an error dialog.
                bldResultURL = new Uri(wrapper.RepositoryURL + BuildUIConstants.BUILD_PRESENTATION_URI + wrapper.ItemId);

                // Dictionary.Add throws on a duplicate key, but the map is new here and receives
                // only this one entry.
                parms.Add(bldResultString, bldResultURL);
                ClipboardUtils.CopyToClipboard(bldResultString, parms);
            }
            return parms;
        }
        #endregion Copy Build Results

        #region Subscribe to Build Feeds

        /// <summary>
        /// Subscribing adds a feed for one definition; the parameter must be a definition wrapper
        /// for anything to happen.
        /// </summary>
        public static CommandBinding CreateSubscribeToBuildFeedCommandBinding()
        {
            return new CommandBinding(BuildUICommands.SubscribeToBuildFeed,
                CmdExecuted_SubscribeToFeed, CmdCanExecute_SubscribeToFeed);
        }

        /// <summary>
        /// Hands the definition to BuildFeedConfigurer; any other parameter type only marks the
        /// event handled.
        /// </summary>
        private static void CmdExecuted_SubscribeToFeed(Object sender, ExecutedRoutedEventArgs e)
        {
            Object parm = e.Parameter;
            if (e.Parameter is BuildDefinitionWrapper)
            {
                BuildDefinitionWrapper defintion = e.Parameter as BuildDefinitionWrapper;
                // The feed is keyed by the definition's Id.
                BuildFeedConfigurer.DefaultInstance.AddBuildDefinitionFeed(defintion.Id, defintion);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Always enabled; unsuitable parameters are ignored in the Executed handler.
        /// </summary>
        private static void CmdCanExecute_SubscribeToFeed(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion Subscribe to Build Feeds

        #region Copy Build Items

        /// <summary>
        /// Copy command for download item lists; the parameter is the DownloadItem itself, not the
        /// list control.
        /// </summary>
        public static CommandBinding CreateCopyDownloadItemCommandBinding()
        {
            return new CommandBinding(BuildUICommands.CopyListItem,
                CmdExecutedCopyDownloadItem, CmdCanExecuteCopyDownloadItem);
        }

        /// <summary>
        /// Copies the name and description separated by one space; for example, name "setup.zip"
        /// and description "installer" give "setup.zip installer".
        /// </summary>
        private static void CmdExecutedCopyDownloadItem(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DownloadItem item = e.Parameter as DownloadItem;
                ClipboardUtils.CopyToClipboardAsText(item.Name + " " + item.Description);
            }
            catch (Exception exc)
            {
                // Failures are written to the trace only; the user gets no dialog.
                RTCTrace.Exception(exc);
            }
        }

        /// <summary>
        /// Always enabled; a wrong parameter type surfaces as a traced exception in the Executed
        /// handler.
        /// </summary>
        private static void CmdCanExecuteCopyDownloadItem(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Copy Download Item URL
        /// </summary>
        public static CommandBinding CreateCopyDownloadItemURLCommandBinding()
        {
            return new CommandBinding(BuildUICommands.CopyListItemURL,
                CmdExecutedCopyDownloadItemUrl, CmdCanExecuteCopyDownloadItemUrl);
        }

        /// <summary>
        /// Copies a download item's link as plain text; an empty URL or a parameter of another type
        /// copies nothing.
        /// </summary>
        private static void CmdExecutedCopyDownloadItemUrl(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DownloadItem item = e.Parameter as DownloadItem;
                // An empty URL copies nothing; a parameter of another type leaves item null and
                // the check returns quietly.
                if (item != null && item.UrlItem.URL.Length > 0)
                {
                    ClipboardUtils.CopyToClipboardAsText(item.UrlItem.URL);
                }
            }
            catch (Exception exc)
            {
                RTCTrace.Exception(exc);
            }
        }

        private static void CmdCanExecuteCopyDownloadItemUrl(Object sneder, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Open Url With Browser
        /// </summary>
        public static CommandBinding CreateOpenDownloadItemCommandBinding()
        {
            return new CommandBinding(BuildUICommands.OpenListItem,
                CmdExecutedOpenDownloadItem, CmdCanExecuteOpenDownloadItem);
        }

        /// <summary>
        /// Opens a download item's link through BuildUtil.OpenURI once the item has a non-empty
        /// URL; exceptions are only traced.
        /// </summary>
        private static void CmdExecutedOpenDownloadItem(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DownloadItem item = e.Parameter as DownloadItem;

                if (item != null && item.UrlItem.URL.Length > 0)
                {
                    BuildUtil.OpenURI(item.URL);
                }
            }
            catch (Exception exc)
            {
                RTCTrace.Exception(exc);
            }
        }

        private static void CmdCanExecuteOpenDownloadItem(Object sneder, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Open Element with external browser
        /// </summary>
        public static CommandBinding CreateOpenDownloadItemInExternalCommandBinding()
        {
            return new CommandBinding(BuildUICommands.OpenWithExternalListItem,
                CmdExecuted_OpenWithExternal, CmdCanExecute_OpenWithExternal);
        }

        /// <summary>
        /// Same checks as CmdExecutedOpenDownloadItem but opens the link through
        /// BuildUtil.OpenURIWithExternalBrowser.
        /// </summary>
        private static void CmdExecuted_OpenWithExternal(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DownloadItem item = e.Parameter as DownloadItem;

                if (item != null && item.UrlItem.URL.Length > 0)
                {
                    BuildUtil.OpenURIWithExternalBrowser(item.URL);
                }
            }
            catch (Exception exc)
            {
                RTCTrace.Exception(exc);
            }
        }

        private static void CmdCanExecute_OpenWithExternal(Object sneder, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        /// <summary>
        /// Copy URLItem name
        /// </summary>
        internal static CommandBinding CreateCopyItemCommandBinding()
        {
            // This binding reuses the CopyListItem command with a URLItem handler; which handler
            // runs depends on where the binding is registered.
            return new CommandBinding(BuildUICommands.CopyListItem,
                CmdExecuted_CopyURLItem, CmdCanExecute_CopyURLItem);
        }

        /// <summary>
        /// Copies the Name of a URLItem parameter as plain text.
        /// </summary>
        private static void CmdExecuted_CopyURLItem(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A parameter that is not a URLItem throws here and is only traced.
                ClipboardUtils.CopyToClipboardAsText((e.Parameter as URLItem).Name);
            }
            catch (Exception exc)
            {
                RTCTrace.Exception(exc);
            }
        }

        private static void CmdCanExecute_CopyURLItem(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// URL counterpart for URLItem lists, bound to CopyListItemURL like the download item
        /// version, with the binding's location deciding which applies.
        /// </summary>
        internal static CommandBinding CreateCopyItemURLCommandBinding()
        {
            return new CommandBinding(BuildUICommands.CopyListItemURL,
                CmdExecuted_CopyURLItemLink, CmdCanExecute_CopyURLItemLink);
        }

        /// <summary>
        /// Copies a URLItem's URL as text when it is not empty; other parameter types copy nothing.
        /// </summary>
        private static void CmdExecuted_CopyURLItemLink(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                URLItem item = e.Parameter as URLItem;

                if (item != null && item.URL.Length > 0)
                {
                    ClipboardUtils.CopyToClipboardAsText((e.Parameter as URLItem).URL);
                }
            }
            catch (Exception exc)
            {
                RTCTrace.Exception(exc);
            }

        }

        private static void CmdCanExecute_CopyURLItemLink(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion Copy Build Items

        #region Open Build Definition/Engine in Web

        /// <summary>
        /// Opens a definition's web page from the tree; the Executed handler requires the selected
        /// node's Handle to be a definition wrapper.
        /// </summary>
        public static CommandBinding CreateOpenBuildDefitionCommandBinding()
        {
            return new CommandBinding(BuildUICommands.OpenBuildDefinition,
                CmdExecuted_OpenBuildDefinition, CmdCanExecute_OpenBuildDefinition);
        }
        /// <summary>
        /// Builds the definition's web address from BUILD_DEFITION_WEB_URI with the repository URL,
        /// the owning project area's name and the item id, then opens it.
        /// </summary>
        private static void CmdExecuted_OpenBuildDefinition(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Object parm = e.Parameter;
                if (parm is TreeView)
                {
                    BuildTreeViewItem item = ((TreeView)parm).SelectedItem as BuildTreeViewItem;
                    if (item != null && item.Handle is BuildDefinitionWrapper)
                    {
                        BuildDefinitionWrapper wrapper = item.Handle as BuildDefinitionWrapper;
                        // The web URI is filled with repository URL, project area name and item
                        // id; any failure, including a project area without a ProcessAreaDTO, is
                        // swallowed and nothing opens.
                        BuildUtil.OpenBuildResultWebUI(String.Format(BuildUIConstants.BUILD_DEFITION_WEB_URI, wrapper.RepositoryURL, BuildUtil.GetProjectArea(item).DTO.Name, wrapper.ItemId));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static void CmdCanExecute_OpenBuildDefinition(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Engine counterpart of the definition web command, enabled at all times and filtered in
        /// its Executed handler.
        /// </summary>
        public static CommandBinding CreateOpenBuildEngineCommandBinding()
        {
            return new CommandBinding(BuildUICommands.OpenBuildEngine,
                CmdExecuted_OpenBuildEngine, CmdCanExecute_OpenBuildEngine);
        }

        /// <summary>
        /// Formats BUILD_ENGINE_WEB_URI with the engine's repository URL, project area name and
        /// item id and opens the page; exceptions are swallowed as in the definition variant.
        /// </summary>
        private static void CmdExecuted_OpenBuildEngine(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Object parm = e.Parameter;
                if (parm is TreeView)
                {
                    BuildTreeViewItem item = ((TreeView)parm).SelectedItem as BuildTreeViewItem;
                    if (item != null && item.Handle is  BuildEngineWrapper)
                    {
                        BuildEngineWrapper wrapper = item.Handle as BuildEngineWrapper;
                        BuildUtil.OpenBuildResultWebUI(String.Format(BuildUIConstants.BUILD_ENGINE_WEB_URI, wrapper.RepositoryURL, BuildUtil.GetProjectArea(item).DTO.Name, wrapper.ItemId));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static void CmdCanExecute_OpenBuildEngine(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion Open Build Definition/Engine in Web

        #region Abandon Build
        /// <summary>
        /// Abandon is enabled only for a single result that is in progress.
        /// </summary>
        public static CommandBinding CreateAbandonBuildCommandBinding()
        {
            return new CommandBinding(BuildUICommands.AbandonBuild,
                CmdExecuted_AbandonBuild, CmdCanExecute_AbandonBuildBuild);
        }

        private static void CmdCanExecute_AbandonBuildBuild(Object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            // Abandon applies only to in-progress results.
            e.CanExecute = buildResult != null && BuildResultWrapper.InProgress(buildResult);

        }

        /// <summary>
        /// Asks for confirmation with No as the default, then abandons the result on the server
        /// through a status bar runner.
        /// </summary>
        private static void CmdExecuted_AbandonBuild(Object sender, ExecutedRoutedEventArgs e)
        {
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            // The state is rechecked after CanExecute because the result may have changed state or
            // the command may have been invoked directly.
            if (buildResult != null && BuildResultWrapper.InProgress(buildResult))
            {
                String info = String.Format("{0} \n\n {1}", BuildUIResourceUtil.AbandonBuildMsg1, BuildUIResourceUtil.AbandonBuildMsg2);

                MessageBoxResult result = MessageDialog.YesNo(null,
                                          BuildUIResourceUtil.ConfirmActionTitle,
                                          info,
                                          MessageBoxResult.No);

                // Only an explicit Yes starts the runner; No or closing the prompt leaves the
                // build running.
                if (result == MessageBoxResult.Yes)
                {
                    OperationRunner<BuildResultWrapper, Object> runner =
                                           new OperationRunner<BuildResultWrapper, Object>(
                                             new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, BuildUIResourceUtil.AbandonBuildMsg));

                    runner.Run(WorkerRunAbandonBuild, buildResult, WorkerCompletedAbandonBuild);
                }
            }
        }


        /// <summary>
        /// Worker that resolves the repository and asks BuildClient to abandon the result by its
        /// ItemId; its return value is always null.
        /// </summary>
        private static Object WorkerRunAbandonBuild(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                        BuildUIResourceUtil.AbandonBuildMsg,
                                                        100);
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                // Of the 100 ticks declared, 50 are reported after the lookup; the abandon call
                // itself reports nothing before Done.
                monitor.Worked(50);
                // The repository is passed without a null check; a null repository surfaces
                // through the completion handler's exception path.
                BuildClient.DefaultInstance.AbandonBuild(repository, argument.ItemId);
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// On success, an update event with false (not a removal) is raised so that listeners
        /// reload the result and show its new state.
        /// </summary>
        private static void WorkerCompletedAbandonBuild(
                                BuildResultWrapper argument,
                                Object result,
                                Boolean isCanceled,
                                Exception exception)
        {
            if (isCanceled)
            {
                return;
            }
            else if (exception != null)
            {
                ExceptionHandler.Handle(
                                BuildUIResourceUtil.AbandonBuild,
                                BuildUIResourceUtil.ErrorAbandonBuild,
                                exception);
                return;
            }

            BuildsEventMediator.DefaultInstance.RaiseResultUpdateEvent(null,
                                               new BuildResultUpdateEventArgument(argument, false));
        }

        #endregion Abandon Build

        #region Cancel Build
        /// <summary>
        /// Cancel is enabled only for a single pending result.
        /// </summary>
        public static CommandBinding CreateCancelBuildCommandBinding()
        {
            return new CommandBinding(BuildUICommands.CancelBuild,
                CmdExecuted_CancelBuild, CmdCanExecute_CancelBuild);
        }

        private static void CmdCanExecute_CancelBuild(Object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            // Cancel applies only to pending (queued) results; running ones go through Abandon
            // instead.
            e.CanExecute = buildResult != null && BuildResultWrapper.IsPending(buildResult);
        }

        /// <summary>
        /// Mirrors the abandon flow for pending results: it rechecks the state, confirms with No as
        /// the default, then cancels on the server through a runner.
        /// </summary>
        private static void CmdExecuted_CancelBuild(Object sender, ExecutedRoutedEventArgs e)
        {
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            if (buildResult != null && BuildResultWrapper.IsPending(buildResult))
            {
                MessageBoxResult result = MessageDialog.YesNo(null,
                                          BuildUIResourceUtil.ConfirmActionTitle,
                                          BuildUIResourceUtil.CancelBuildConfirm,
                                          MessageBoxResult.No);

                if (result == MessageBoxResult.Yes)
                {
                    OperationRunner<BuildResultWrapper, Object> runner =
                                           new OperationRunner<BuildResultWrapper, Object>(
                                             new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, BuildUIResourceUtil.CancelBuildMsg));

                    runner.Run(WorkerRunCancelBuild, buildResult, WorkerCompletedCancelBuild);
                }
            }
        }


        /// <summary>
        /// Cancel worker with the same shape as the abandon worker, calling BuildClient.CancelBuild
        /// with the result's ItemId.
        /// </summary>
        private static Object WorkerRunCancelBuild(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                        BuildUIResourceUtil.CancelBuildMsg,
                                                        100);
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(50);
                BuildClient.DefaultInstance.CancelBuild(repository, argument.ItemId);
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for cancel: errors are reported under the cancel menu title, and success
        /// raises a non-removal update event for the result.
        /// </summary>
        private static void WorkerCompletedCancelBuild(
                                BuildResultWrapper argument,
                                Object result,
                                Boolean isCanceled,
                                Exception exception)
        {
            if (isCanceled)
            {
                return;
            }
            else if (exception != null)
            {
                ExceptionHandler.Handle(
                                BuildUIResourceUtil.CancelBuild_Menu,
                                BuildUIResourceUtil.ErrorCancelBuild,
                                exception);
                return;
            }

            BuildsEventMediator.DefaultInstance.RaiseResultUpdateEvent(null,
                                               new BuildResultUpdateEventArgument(argument, false));
        }

        #endregion Cancel Build

        #region Delete Build Result

        /// <summary>
        /// Delete is enabled only for a result that is neither pending nor in progress.
        /// </summary>
        public static CommandBinding CreateDeleteBuildResultCommandBinding()
        {
            return new CommandBinding(BuildUICommands.DeleteBuildResult,
                CmdExecuted_DeleteBuild, CmdCanExecute_DeleteBuild);
        }

        /// <summary>
        /// Can only delete COMPLETE results
        /// </summary>
        private static void CmdCanExecute_DeleteBuild(Object sender, CanExecuteRoutedEventArgs e)
        {
            // The is-test comes first and && short-circuits, so the casts that follow run only
            // when the parameter is a BuildResultWrapper.
            e.CanExecute = (e.Parameter is BuildResultWrapper) &&
                           !BuildResultWrapper.IsPending((BuildResultWrapper)e.Parameter) &&
                           !BuildResultWrapper.InProgress((BuildResultWrapper)e.Parameter);
        }

        /// <summary>
        /// After the recheck and a Yes confirmation, deletes the result on the server through a
        /// status bar runner; Handled is set even if this throws.
        /// </summary>
        private static void CmdExecuted_DeleteBuild(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
                // CanExecute is rechecked here because Execute can be invoked directly; pending
                // and in-progress results must not be deleted.
                if (buildResult != null &&
                    !BuildResultWrapper.IsPending((BuildResultWrapper)e.Parameter) &&
                    !BuildResultWrapper.InProgress((BuildResultWrapper)e.Parameter))
                {
                    MessageBoxResult result = MessageDialog.YesNo(null,
                                              BuildUIResourceUtil.ConfirmActionTitle,
                                              BuildUIResourceUtil.ConfirmDeleteBuildResult,
                                              MessageBoxResult.No);

                    if (result == MessageBoxResult.Yes)
                    {
                        OperationRunner<BuildResultWrapper, Object> runner =
                                               new OperationRunner<BuildResultWrapper, Object>(
                                                 new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, BuildUIResourceUtil.DeletingBuildResultMsg));

                        runner.Run(WorkerRunDeleteBuild, buildResult, WorkerCompletedDeleteBuild);
                    }
                }
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Worker that resolves the repository and deletes the result by its ItemId; its return
        /// value is always null.
        /// </summary>
        private static Object WorkerRunDeleteBuild(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                        BuildUIResourceUtil.DeletingBuildResultMsg,
                                                        100);
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(50);
                BuildClient.DefaultInstance.DeleteBuildResult(repository, argument.ItemId);
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for delete: errors show under the delete title, and only success raises the
        /// removal event.
        /// </summary>
        private static void WorkerCompletedDeleteBuild(
                                BuildResultWrapper argument,
                                Object result,
                                Boolean isCanceled,
                                Exception exception)
        {
            if (isCanceled)
            {
                return;
            }
            else if (exception != null)
            {
                ExceptionHandler.Handle(
                                BuildUIResourceUtil.DeleteBuildResultTitle,
                                BuildUIResourceUtil.ErrorDeletingBuildResult,
                                exception);
                return;
            }

            // The true flag marks this update event as a removal, unlike the cancel, abandon and
            // tag events which pass false.
            BuildsEventMediator.DefaultInstance.RaiseResultUpdateEvent(null,
                                               new BuildResultUpdateEventArgument(argument, true));
        }
        #endregion Delete Build Result

        #region Tag Build Result
        /// <summary>
        /// Tagging is enabled only for completed results that are not personal builds.
        /// </summary>
        public static CommandBinding CreateTagBuildResultCommandBinding()
        {
            return new CommandBinding(BuildUICommands.TagBuildResult,
                CmdExecuted_TagBuildResult, CmdCanExecute_TagBuildResult);
        }

        /// <summary>
        /// Can only tag completed, public results
        /// </summary>
        private static void CmdCanExecute_TagBuildResult(Object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            e.CanExecute = buildResult != null &&
                           BuildResultWrapper.IsCompleted(buildResult) &&
                           !buildResult.PersonalBuild;
        }

        /// <summary>
        /// Shows the tag dialog pre-filled with the result's current tags and starts a tagging
        /// runner when a changed, non-empty tag comes back.
        /// </summary>
        private static void CmdExecuted_TagBuildResult(Object sender, ExecutedRoutedEventArgs e)
        {
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            // The original tags are captured before the dialog so an unchanged value can be
            // detected afterwards.
            String originalTags = buildResult.Tags;

            SelectBuildTag selectTag = new SelectBuildTag(null, buildResult.Tags);
            WPFUtil.ShowModalDialog(selectTag);
            // DialogResult != false lets a null result through, so closing the dialog without an
            // explicit cancel still proceeds if a non-empty tag was returned.
            if (selectTag.DialogResult != false && !String.IsNullOrEmpty(selectTag.GetTag()))
            {
                // An unchanged tag string returns early without a server call or update event.
                if (originalTags != null && selectTag.GetTag() != null && originalTags.Equals(selectTag.GetTag()))
                {
                    return;
                }
                // The tag string read here is the one stored in the argument and written to the
                // server by the worker.
                String tag = selectTag.GetTag();

                OperationRunner<TaggingBuildDataWrapper, Boolean> runner =
                                       new OperationRunner<TaggingBuildDataWrapper, bool>(
                                         new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, BuildUIResourceUtil.TagBuildResultMsg));

                TaggingBuildDataWrapper argument = new TaggingBuildDataWrapper
                {
                    Tag = tag,
                    Wrapper = buildResult
                };
                // The argument object is shared with the completion, which reads the Wrapper that
                // the worker may have replaced with the refetched result.
                runner.Run(WorkerRunTagBuildResult, argument, WorkerCompletedTagBuildResult);
            }
        }

        /// <summary>
        /// Fetch the build result with its small profile and tag it. True if successful, false otherwise.
        /// </summary>
        private static Boolean WorkerRunTagBuildResult(TaggingBuildDataWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // Declares 100 ticks and reports 50 after the lookup; the fetch and tag calls
                // report nothing before Done.
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                        BuildUIResourceUtil.TaggingBuild,
                                                        100);
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.Wrapper.RepositoryURL);
                monitor.Worked(50);

                // Results are requested under the definition's item id with a one-element array
                // holding this result's id, so a single match is expected.
                List<BuildResultWrapper> results = BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(repository,
                                                                           argument.Wrapper.BuildDefinitonItemId,
                                                                           new String[] { argument.Wrapper.ItemId });
                // The result is refetched by id, and the tag is written only when exactly one
                // result comes back; zero or several results yield false, which the completion
                // handler reports as an error.
                if (results != null && results.Count == 1)
                {
                    // The refreshed wrapper replaces the one from the list, so the update event
                    // raised on completion carries the server's current state rather than the
                    // stale selection.
                    argument.Wrapper = results[0];
                    String tag = argument.Tag;
                    BuildClient.DefaultInstance.TagBuildResult(repository, argument.Wrapper.ItemId, tag);
                    return true;
                }
                return false;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for tagging. An exception, a false result (not exactly one result fetched),
        /// or success each lead to a different outcome, and only success raises an update event.
        /// </summary>
        private static void WorkerCompletedTagBuildResult(
                                TaggingBuildDataWrapper argument,
                                Boolean result,
                                Boolean isCanceled,
                                Exception exception)
        {
            if (isCanceled)
            {
                return;
            }
            else if (exception != null)
            {
                ExceptionHandler.Handle(
                                BuildUIResourceUtil.TagBuildResultMsg,
                                BuildUIResourceUtil.ErrorTaggingBuildResult,
                                exception);
                return;
            }
            if (!result)
            {
                MessageDetails messageDetails = new MessageDetails(BuildUIResourceUtil.ErrorTaggingBuildResult);
                MessageDialog.Error(BuildUIResourceUtil.TagBuildResultMsg, messageDetails);
                return;
            }

            BuildsEventMediator.DefaultInstance.RaiseResultUpdateEvent(null,
                                               new BuildResultUpdateEventArgument(argument.Wrapper, false));
        }

        /// <summary>
        /// Carries the selected result and the new tag from the UI handler to the worker and on to
        /// the completion. Wrapper has a setter because the worker replaces it with the refetched
        /// result.
        /// </summary>
        internal class TaggingBuildDataWrapper
        {
            public BuildResultWrapper Wrapper { get; set; }
            public String Tag { get; set; }
        }

        #endregion Tag Build Result

        #region Move Build Definition And Folders

        /// <summary>
        /// Create command binding for the move build definition
        /// </summary>
        public static CommandBinding CreateMoveBuildDefinitionCommandBinding()
        {
            // Moving a definition and moving a folder share one pair of handlers; the selected
            // node's type decides what is moved.
            return new CommandBinding(BuildUICommands.MoveBuildDefinition,
                CmdExecute_MoveBuildDefinitionOrFolder, CmdCanExecute_MoveBuildDefinitionOrFolder);
        }

        /// <summary>
        /// Create command binding for the move build folder
        /// </summary>
        public static CommandBinding CreateMoveBuildFolderCommandBinding()
        {
            // The folder move binding uses the same handlers as the definition move.
            return new CommandBinding(BuildUICommands.MoveBuildFolder,
                CmdExecute_MoveBuildDefinitionOrFolder, CmdCanExecute_MoveBuildDefinitionOrFolder);
        }

        /// <summary>
        /// Validates when execute can be used
        /// </summary>
        private static void CmdCanExecute_MoveBuildDefinitionOrFolder(Object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; node types that cannot be moved are filtered out in the Executed
            // handler.
            e.CanExecute = true;
        }

        /// <summary>
        /// Handle move execute.
        /// </summary>
        private static void CmdExecute_MoveBuildDefinitionOrFolder(Object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter must be the TreeView; its selected node is the item to move.
            TreeView treeView = e.Parameter as TreeView;
            if(treeView == null)
            {
                return;
            }

            BuildTreeViewItem item = treeView.SelectedItem as BuildTreeViewItem;
            if (item != null)
            {
                // Both variables are set in the two cases that reach the dialog; the default case
                // and a null handle return first.
                String repoURI;
                String projectAreaUUID;
                // Only definitions and folders can be moved; any other selected item type returns
                // without showing the folder dialog.
                switch (item.Type)
                {
                    case BuildTreeItemType.BUILD_DEFINITION:
                        BuildDefinitionWrapper buildDefWrapper = item.Handle as BuildDefinitionWrapper;
                        if (buildDefWrapper == null)
                        {
                            return;
                        }
                        projectAreaUUID = buildDefWrapper.OwningProjectArea;
                        repoURI = buildDefWrapper.RepositoryURL;
                        break;
                    case BuildTreeItemType.BUILD_FOLDER:
                        BuildFolderWrapper folderWrapper = item.Handle as BuildFolderWrapper;
                        if (folderWrapper == null)
                        {
                            return;
                        }
                        projectAreaUUID = folderWrapper.OwningProjectArea;
                        repoURI = folderWrapper.RepositoryURL;
                        break;
                    default:
                        return;
                }
                // Dialog to select folder
                BuildFolderSelectionControl selectFolder = new BuildFolderSelectionControl(repoURI, projectAreaUUID, item);
                WPFUtil.ShowModalDialog(selectFolder);

                // DialogResult is a nullable bool; both null (window closed) and false are treated
                // as cancel.
                if(!selectFolder.DialogResult.HasValue || selectFolder.DialogResult == false)
                {
                    return;
                }
                // SelectedFolderItem is the target node; a confirmed dialog without a selection
                // moves nothing.
                if (selectFolder.SelectedFolderItem != null)
                {
                    // repoURI comes from the moved item, so the move runs in the same repository
                    // as the item being moved.
                    MoveBuildDefinitionOrFolder(repoURI, selectFolder.SelectedFolderItem, item);
                }
            }
        }

        /// <summary>
        /// Call runner for the move operation
        /// </summary>
        private static void MoveBuildDefinitionOrFolder(
                                                        String repoUrl,
                                                        BuildTreeViewItem buildTreeViewItemTarget,
                                                        BuildTreeViewItem buildTreeViewItemToMove)
        {
            // The move uses a blocking, cancelable dialog instead of the status bar, so the user
            // waits for the result before touching the tree again.
            OperationRunner<Object, Object> runner =
                           new OperationRunner<Object, Object>(
                                new ProgressMonitorDialog(null, BuildUIResources.MoveBuildArtifact))
                                {
                                   IsBlocking = true,
                                   CanCancel = true
                                };

            // The delegates capture repoUrl and both tree items as closure variables, so the
            // runner's input argument is null and is not read.
            runner.Run(
                delegate(Object inparms, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                                BuildUIResources.MoveBuildArtifactProgress,
                                                                100);
                        // The repository is resolved inside the worker, and the same instance
                        // serves both the ancestor fetch and the move call.
                        ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUrl);
                        // Progress budget of 100: 10 for repository lookup, 20 for the ancestor
                        // fetch (non-root only) and 90 for the move, so a non-root move reports
                        // 120 against the 100 declared.
                        monitor.Worked(10);

                        // Get target wrapper (null is root folder)
                        BuildFolderWrapper target = buildTreeViewItemTarget.Handle as BuildFolderWrapper;

                        // Get ancestor of target (to update UI)
                        BuildFolderPathWrapper ancestor = null;
                        // The ancestor is fetched before the move, so the event listeners get the
                        // target's folder path as it was when the move started.
                        switch(buildTreeViewItemTarget.Type)
                        {
                            // The definitions root folder has no server-side folder, so there are
                            // no ancestors to fetch; ancestor stays null and the event listeners
                            // receive null for the root.
                            case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER :
                                // Root of build definition
                                // Do nothing
                                break;
                            default:
                                // non root 
                                ancestor = BuildClient.DefaultInstance.GetAncestors(repository, target, new SubProgressMonitor(monitor, 20));
                                break;
                        }

                        // Move
                        switch(buildTreeViewItemToMove.Type)
                        {
                            case BuildTreeItemType.BUILD_DEFINITION:
                                BuildDefinitionWrapper defToMove = buildTreeViewItemToMove.Handle as BuildDefinitionWrapper;
                                switch(buildTreeViewItemTarget.Type)
                                {
                                    // Moving to the root is a separate server call rather than a
                                    // move with a null target folder.
                                    case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER :
                                        BuildClient.DefaultInstance.MoveBuildDefinitionToUncategorized(repository, defToMove, new SubProgressMonitor(monitor, 90));
                                        break;
                                    default:
                                        BuildClient.DefaultInstance.MoveBuildDefinition(repository, defToMove, target, new SubProgressMonitor(monitor, 90));
                                        break;
                                }
                                break;
                            case BuildTreeItemType.BUILD_FOLDER:                                
                                // The folder's Handle is cast to BuildFolderWrapper, the same type
                                // the caller checked before showing the dialog.
                                BuildFolderWrapper folderToMove = buildTreeViewItemToMove.Handle as BuildFolderWrapper;
                                switch(buildTreeViewItemTarget.Type)
                                {
                                    case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER :
                                        // No target = Unassigned.
                                        BuildClient.DefaultInstance.MoveBuildFolderToUncategorized(repository, folderToMove, new SubProgressMonitor(monitor, 90));
                                        break;
                                    default:                                        
                                        BuildClient.DefaultInstance.MoveBuildFolder(repository, folderToMove, target, new SubProgressMonitor(monitor, 90));
                                        break;
                                }
                                break;
                        }

                        // The move event is raised from inside the worker delegate while holding a
                        // lock on the moved tree item, so anything that locks the same item cannot
                        // observe it half-updated while listeners run.
                        lock(buildTreeViewItemToMove)
                        {
                            BuildsEventMediator.DefaultInstance.RaiseMoveBuildDefinitionEvent(null, 
                                new BuildArtifactTreeItemMoveArgs(ancestor, buildTreeViewItemTarget.Type, buildTreeViewItemToMove));
                            
                        }
                        // The worker returns null; the completion uses only the cancel flag and
                        // the exception.
                        return null;
                    }
                    finally
                    {
                        // Done runs even when the lookup, the ancestor fetch, the move or an event
                        // listener throws, so the blocking dialog is released.
                        monitor.Done();
                    }
                },
                null,
                delegate(Object inparms, Object outparms, Boolean isCancelled, Exception exp)
                {
                    // If canceled, we do nothing.
                    if (isCancelled)
                    {
                        return;
                    }

                    // Errors are reported with the moved node's Name formatted into
                    // ErrorMovingBuildArtifact, and the completion then returns.
                    if (exp != null)
                    {
                        ExceptionHandler.HandleException(BuildUIResources.MoveBuildArtifact,
                                    String.Format(BuildUIResources.ErrorMovingBuildArtifact, buildTreeViewItemToMove.Name), exp);
                        return;
                    }
                    // On success the completion does nothing more, because the tree update was
                    // already triggered by the event raised in the worker.
                    return;
                });
        }
        #endregion Move Build Definition And folder
    }
}
