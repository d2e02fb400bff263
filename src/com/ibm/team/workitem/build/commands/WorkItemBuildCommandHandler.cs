/*
 * Binds three build-result commands to work item actions. Two of them show the work items included
 * in, or reported against, a completed, non-personal build. The third links an existing or new
 * work item to the build. Each Run_ method checks the build, then gives an OperationRunner a
 * background fetch or update method and a completion callback that handles cancellation, errors or
 * results. The fetches return a ShowWorkItemsWrapper, while association passes one
 * AssociateWorkItemWrapper through as both argument and result, and a successful association is
 * announced through BuildsEventMediator.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.events;
using com.ibm.team.build.ui;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.workitem.rest;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils;
using System.Text;

namespace com.ibm.team.workitem.build.commands
{
    /// **********
    /// IMPORTANT NOTE:
    /// This launches RI agnostic code (WorkItem selection dialog) directly from RAW button press in the User Interface.
    /// This code is hard-coded to work with the Work Item launcher / editor.
    /// When supporting contribution from other APPs: the following class(es) and clever design must be modified 
    /// in order to allow the correct launching of the intended Applications
    ///    AssociateWorkItemWrapper
    /// **********

    /**
     * Class to wrap data structures from the WorkItems 'APP' to be used by contributions this BUILD UI.
     */
    class ShowWorkItemsWrapper
    {
        /// <summary>
        /// Owning project area of the build, resolved during the background fetch and passed along
        /// when the work item list is opened.
        /// </summary>
        public ProjectAreaWorkingCopy ProjectArea { get; set; }
        /// <summary>
        /// Work item URLs as returned by the build client; only the text after the last slash of
        /// each is shown, as an ID.
        /// </summary>
        public List<string> WorkitemUrlList { get; set; }
        /// <summary>
        /// Heading for the work item view, formatted with the build label.
        /// </summary>
        public string Title { get; set; }
    }

    /// <summary>
    /// Carries one association through OperationRunner: the same instance is the operation's
    /// argument and its result, and AssociateWorkItems fills in ResultDTO.
    /// </summary>
    class AssociateWorkItemWrapper
    {
        /// <summary>
        /// Link type written into the addLink command that ties the work item to the build result.
        /// </summary>
        public static string LINK_KEY = "com.ibm.team.build.linktype.reportedWorkItems";
        /// <summary>
        /// Build result the work item is linked to; supplies the repository URL, item ID,
        /// definition ID and label used in the link.
        /// </summary>
        public BuildResultWrapper wrapper { get; set; }
        /// <summary>
        /// Work item picked in the selection dialog; only its ItemId is used by the REST calls.
        /// </summary>
        public WorkItemSummary WorkItemSummary { get; set; }
        /// <summary>
        /// Reply of the post call; a severity other than OK is reported as a failed association.
        /// </summary>
        public OperationReportDTO ResultDTO { get; set; }
    }

    /// <summary>
    /// Holds static members only: callers get CommandBindings from the Create methods and attach
    /// them to menu items, or call the Run_ methods directly.
    /// </summary>
    public class WorkItemBuildCommandHandler
    {
        #region Show work items contribution

        /// <summary>
        /// Both show commands share CanCmdExecuted_ShowWorkItems, so they are enabled under the
        /// same conditions and differ only in the fetch method they run.
        /// </summary>
        public static CommandBinding CreateShowWorkItemsIncludedInBuildCommand()
        {
            return new CommandBinding(WorkItemBuildCommands.ShowWorkItemsIncludeInBuild,
                    new ExecutedRoutedEventHandler(CmdExecuted_IncludedWorkItems),
                    new CanExecuteRoutedEventHandler(CanCmdExecuted_ShowWorkItems));
        }

        /// <summary>
        /// Create the command binding for 'show work items reported against this build'
        /// </summary>
        /// <returns></returns>
        public static CommandBinding CreateShowWorkItemsReportedInBuildCommand()
        {
            return new CommandBinding(WorkItemBuildCommands.ShowWorkItemsReportedInBuild,
                    new ExecutedRoutedEventHandler(CmdExecuted_ReportedWorkItems),
                    new CanExecuteRoutedEventHandler(CanCmdExecuted_ShowWorkItems));
        }

        /// <summary>
        /// The command parameter must be a BuildResultWrapper; anything else becomes null through
        /// the as-cast and disables the command, as do personal or unfinished builds.
        /// </summary>
        private static void CanCmdExecuted_ShowWorkItems(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;
            e.CanExecute = ((wrapper != null) && (!wrapper.PersonalBuild)
                            && BuildResultWrapper.IsCompleted(wrapper));
        }

        /// <summary>
        /// Handled is set in finally, so the routed command stops here even if starting the
        /// operation throws; the exception itself still leaves this method.
        /// </summary>
        private static void CmdExecuted_IncludedWorkItems(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Run_ShowIncludedWorkItems(e.Parameter as BuildResultWrapper);
            }
            finally
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Repeats the CanExecute test because this public entry point can be called without the
        /// command; invalid input is then ignored silently.
        /// </summary>
        public static void Run_ShowIncludedWorkItems(BuildResultWrapper wrapper)
        {
            if ((wrapper == null) || wrapper.PersonalBuild || (!BuildResultWrapper.IsCompleted(wrapper)))
                return;
            // The progress dialog has no owner window; the runner calls GetIncludedWorkItems with
            // the build, then ShowWorkItems with the outcome.
            OperationRunner<BuildResultWrapper, ShowWorkItemsWrapper> runner =
                        new OperationRunner<BuildResultWrapper, ShowWorkItemsWrapper>(
                                new ProgressMonitorDialog(null, WorkItemUIResourceUtil.ShowWorkItems));
            runner.Run(GetIncludedWorkItems, wrapper, ShowWorkItems);
        }

        private static void CmdExecuted_ReportedWorkItems(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Run_ShowReportedWorkItems(e.Parameter as BuildResultWrapper);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same flow as Run_ShowIncludedWorkItems, with GetReportedWorkItems as the fetch step.
        /// </summary>
        public static void Run_ShowReportedWorkItems(BuildResultWrapper wrapper)
        {
            if ((wrapper == null) || wrapper.PersonalBuild || (!BuildResultWrapper.IsCompleted(wrapper)))
                return;

            OperationRunner<BuildResultWrapper, ShowWorkItemsWrapper> runner =
                        new OperationRunner<BuildResultWrapper, ShowWorkItemsWrapper>(
                                new ProgressMonitorDialog(null, WorkItemUIResourceUtil.ShowWorkItems));
            runner.Run(GetReportedWorkItems, wrapper, ShowWorkItems);
        }

        /// <summary>
        /// Long running operation to fetch work items. Executed in seperate thread.
        /// </summary>
        /// <param name="argument">the current build result</param>
        /// <param name="monitor"></param>
        private static ShowWorkItemsWrapper GetIncludedWorkItems(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // Progress budget of 60 units: 10 after the repository lookup, 40 for the work
                // item query and 10 for the project area lookup, which adds up to the total.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 60);

                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(10);
                // The URL list and title are built before the project area is fetched, so if the
                // query throws, the project area lookup never runs.
                ShowWorkItemsWrapper result = new ShowWorkItemsWrapper
                {
                    //Workitem work fine with the below API. But the result doesn't persist the ordering. If the user selects the newly reported Work 
                    //Item and tries to drag it to reorder , it jumbles back to its earlier order.
                    WorkitemUrlList = BuildClient.DefaultInstance.GetWorkItemsIncludedInBuild(repository,
                                                                                              argument.ItemId,
                                                                                              new SubProgressMonitor(
                                                                                                  monitor, 40)),
                    Title =
                        string.Format(WorkItemUIResourceUtil.WorkItemsIncludedInBuildMsg, argument.Label)
                };

                ITeamRepository iteamRepositoryBuilds = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                // Resolves the build's owning project area by UUID so the opened list has a
                // project context.
                result.ProjectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(iteamRepositoryBuilds,
                                                                              argument.OwningProjectAreaUUID,
                                                                              new SubProgressMonitor(monitor, 10));
                return result;
            }
            finally
            {
                // Done runs even when a lookup throws, which closes out the progress; the
                // exception still propagates out of this method.
                monitor.Done();
            }
        }

        /// <summary>
        /// Long running operation to fetch work items. Executed in seperate thread.
        /// </summary>
        /// <param name="argument">the current build result</param>
        /// <param name="monitor"></param>
        private static ShowWorkItemsWrapper GetReportedWorkItems(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // Same 10 + 40 + 10 split of the 60 units as the included-items fetch.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 60);

                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(10);
                // Only the build client query and the title message differ from
                // GetIncludedWorkItems.
                ShowWorkItemsWrapper result = new ShowWorkItemsWrapper
                {
                    //Workitem work fine with the below API. But the result doesn't persist the ordering. If the user selects the newly reported Work 
                    //Item and tries to drag it to reorder , it jumbles back to its earlier order.
                    WorkitemUrlList = BuildClient.DefaultInstance.GetWorkItemsReportedInBuild(repository,
                                                                                              argument.ItemId,
                                                                                              new SubProgressMonitor(
                                                                                                  monitor, 40)),
                    Title =
                        string.Format(WorkItemUIResourceUtil.WorkItemsReportedInBuildMsg, argument.Label)
                };

                ITeamRepository iteamRepositoryBuilds = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                result.ProjectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(iteamRepositoryBuilds,
                                                                              argument.OwningProjectAreaUUID,
                                                                              new SubProgressMonitor(monitor, 10));
                return result;


            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Checks run in order: a cancelled run returns silently, an exception is reported, an
        /// empty result gives an info message, and only then is the list opened.
        /// </summary>
        private static void ShowWorkItems(BuildResultWrapper argument, ShowWorkItemsWrapper result, Boolean isCanceled,
                                          Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    ExceptionHandler.Handle(WorkItemUIResourceUtil.ShowWorkItems, WorkItemUIResourceUtil.ErrorFetchingWorkItems,
                                            exception);
                    return;
                }

                // A null result or an empty list shows the no-work-items message; a null list is
                // not caught here and goes on as null IDs.
                if ((result == null) || ((result.WorkitemUrlList != null) && (result.WorkitemUrlList.Count == 0)))
                {
                    MessageDialog.Info(null, WorkItemUIResourceUtil.ShowWorkItems,
                                                 WorkItemUIResourceUtil.NoWorkItemsToDisplay);
                    return;
                }

                // URLs are cut down to IDs before opening the view; the catch below also covers
                // failures while opening it.
                WorkItemsUIUtil.ShowWorkItems(result.Title, GetWorkItemIDs(result.WorkitemUrlList), result.ProjectArea);


            }
            catch (Exception ex)
            {
                // Errors raised while showing the message or the list are reported with the same
                // title and text as fetch errors.
                ExceptionHandler.Handle(WorkItemUIResourceUtil.ShowWorkItems, WorkItemUIResourceUtil.ErrorFetchingWorkItems,
                                        ex);
            }
        }

        /// <summary>
        /// Keeps the part after the last slash, so 'x/y/123' becomes '123'. A URL with no slash is
        /// kept whole, because LastIndexOf gives -1 and the cut starts at 0. One ending in a slash
        /// yields an empty ID, and a null list returns null.
        /// </summary>
        private static List<string> GetWorkItemIDs(List<string> urlList)
        {
            if (null != urlList)
            {
                List<string> idList = new List<string>(urlList.Count);
                foreach (string urlString in urlList)
                    idList.Add(urlString.Substring(urlString.LastIndexOf('/') + 1));

                return idList;
            }
            else
                return null;
        }

        #endregion
        #region Associate work item contribution

        /// <summary>
        /// Enablement matches the show commands: a non-null, non-personal, completed build result.
        /// </summary>
        public static CommandBinding CreateAssociateWorkItemBuildCommand()
        {
            return new CommandBinding(WorkItemBuildCommands.AssociateWorkItem,
                    new ExecutedRoutedEventHandler(CmdExecuted_AssociateWorkItems),
                    new CanExecuteRoutedEventHandler(CanCmdExecuted_AssociateWorkItems));
        }

        private static void CanCmdExecuted_AssociateWorkItems(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;
            e.CanExecute = ((wrapper != null) && (!wrapper.PersonalBuild)
                            && BuildResultWrapper.IsCompleted(wrapper));
        }

        /// <summary>
        /// Delegates to Run_AssociateWorkItem, which repeats the enablement checks.
        /// </summary>
        private static void CmdExecuted_AssociateWorkItems(object sender, ExecutedRoutedEventArgs e)
        {
            Run_AssociateWorkItem(e.Parameter as BuildResultWrapper);
        }

        /// <summary>
        /// Links a new work item to the build: the user picks a process area, then a work item is
        /// prepared from the given summary and description. Cancelling either step, or getting no
        /// result, ends without any server update.
        /// </summary>
        public static void Run_CreateAssociateWorkItem(BuildResultWrapper wrapper, String problemSummary,
                                               String problemDescription)
        {
            if ((wrapper == null) || wrapper.PersonalBuild || (!BuildResultWrapper.IsCompleted(wrapper)))
                return;
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);

            // The selection dialog below is built from a project area, so one is chosen first; a
            // dialog result other than true counts as cancel.
            ProcessAreaPickerDialog paPicker = new ProcessAreaPickerDialog(null, repository, false);
            WPFUtil.ShowModalDialog(paPicker);
            if (paPicker.DialogResult != true)
                return;

            ProjectAreaWorkingCopy projectArea = paPicker.SelectedProjectArea;
            WorkItemSelectionDialog dlg = new WorkItemSelectionDialog(null, projectArea, false);
            WorkItemSummary workItemSummary = null;

            // Pre-fills the new work item with the problem text; DialogResult is read afterwards
            // as the outcome.
            dlg.GetNewWorkItem(problemSummary, problemDescription);
            if (dlg.DialogResult == true)
            {
                List<WorkItemSummary> list = dlg.GetResults();
                // Only the first returned work item is linked; a null or empty list leaves nothing
                // to do.
                if ((list != null) && (list.Count > 0))
                    workItemSummary = list[0];
            }

            if (workItemSummary != null)
            {
                AssociateWorkItemWrapper iWrapper = new AssociateWorkItemWrapper();
                iWrapper.WorkItemSummary = workItemSummary;
                iWrapper.wrapper = wrapper;
            
                // Runs AssociateWorkItems in the background under a progress dialog, then runs
                // FinishedAssociateWorkItems with the outcome.
                OperationRunner<AssociateWorkItemWrapper, AssociateWorkItemWrapper> runner =
            new OperationRunner<AssociateWorkItemWrapper, AssociateWorkItemWrapper>(
                    new ProgressMonitorDialog(null, WorkItemUIResourceUtil.AssociateWorkItemMsg));
            runner.Run(AssociateWorkItems, iWrapper, FinishedAssociateWorkItems);
            }
        }

        /// <summary>
        /// Links an existing work item: the selection dialog works on the build's repository
        /// directly, with no project area step.
        /// </summary>
        public static void Run_AssociateWorkItem(BuildResultWrapper wrapper)
        {
            if ((wrapper == null) || wrapper.PersonalBuild || (!BuildResultWrapper.IsCompleted(wrapper)))
                return;
            WorkItemSummary workItemSummary = null;

            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
            WorkItemSelectionDialog dlg = new WorkItemSelectionDialog(null, repository, false);
            WPFUtil.ShowModalDialog(dlg);
            if (dlg.DialogResult == true)
            {
                List<WorkItemSummary> list = dlg.GetResults();
                // Only the first selected work item is used, even if the dialog returns several.
                if ((list != null) && (list.Count > 0))
                    workItemSummary = list[0];
            }

            if (workItemSummary != null)
            {
                /// **********
                /// IMPORTANT NOTE: To allow this UI (the WorkItem selection dialog; above) to work for other Work Item services 
                /// besides the launcher/editor will require a change to the following static method:
                /// 
                ///     OperationRunner<AssociateWorkItemWrapper, AssociateWorkItemWrapper>.RunWithProgress(AssociateWorkItems)
                ///     
                /// This Method appears to be making calls to hard-coded IS: com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy
                /// of the workitem URL. Whatever the Work Item URL happens to be.
                /// **********
                AssociateWorkItemWrapper iWrapper = new AssociateWorkItemWrapper();
                iWrapper.WorkItemSummary = workItemSummary;
                iWrapper.wrapper = wrapper;
            
                OperationRunner<AssociateWorkItemWrapper, AssociateWorkItemWrapper> runner =
                        new OperationRunner<AssociateWorkItemWrapper, AssociateWorkItemWrapper>(
                                new ProgressMonitorDialog(null, WorkItemUIResourceUtil.AssociateWorkItemMsg));
                runner.Run(AssociateWorkItems, iWrapper, FinishedAssociateWorkItems);
            }
        }

        /// <summary>
        /// Makes two REST calls against the build's repository: a lean fetch of the work item for
        /// its current state, then a post that adds the link to this build. The argument is
        /// returned with ResultDTO set.
        /// </summary>
        private static AssociateWorkItemWrapper AssociateWorkItems(AssociateWorkItemWrapper argument, IProgressMonitor monitor)
        {
            BuildResultWrapper buildResult = argument.wrapper;
            // 100 units are begun; each REST call gets a 50-unit sub-monitor followed by
            // Worked(50).
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUIResourceUtil.AssociateWorkItemMsg, 100);
            //Get the build result URI
            string buildResultURI = (buildResult.RepositoryURL + BuildUIConstants.BUILD_PRESENTATION_URI + buildResult.ItemId);
                          
            
            // The URI built above joins the repository URL, the presentation path constant and the
            // build item ID with no separator added here; it becomes the link's uri.
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(buildResult.RepositoryURL);
            // Typed REST proxy for work item operations on that repository.
            IWorkItemRestService restService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<com.ibm.team.workitem.rest.IWorkItemRestService>();
            ParmsGetWorkItem2 parametersGetWorkItem = new ParmsGetWorkItem2();
            parametersGetWorkItem.itemId = argument.WorkItemSummary.ItemId;
            // Attributes, links and history are left out, since only StateId is read from the
            // reply.
            parametersGetWorkItem.includeAttributes = false;
            parametersGetWorkItem.includeLinks = false;
            parametersGetWorkItem.includeHistory = false;
            WorkItemDTO dto = restService.getWorkItemDTO2(parametersGetWorkItem, new SubProgressMonitor(monitor, 50));
            monitor.Worked(50);

            ParmsPostWorkItem2 parametersPostWorkItem = new ParmsPostWorkItem2();
            parametersPostWorkItem.itemId = argument.WorkItemSummary.ItemId;
            // The post carries the state the work item is in now, taken from the fetched DTO,
            // together with the link update.
            parametersPostWorkItem.stateId = dto.StateId;
            // updateLinks holds a single addLink command as JSON text.
            parametersPostWorkItem.updateLinks = new string[] { GetReportedAgaintBuildLinkStructure(buildResult.ItemId, buildResultURI, buildResult.BuildDefinitonId, buildResult.Label) };
            // The server's reply is kept on the argument, and FinishedAssociateWorkItems checks
            // its severity.
            argument.ResultDTO = restService.postWorkItem2(parametersPostWorkItem, new SubProgressMonitor(monitor, 50));
            monitor.Worked(50);
            return argument;
        }

        /// <summary>
        /// Builds one JSON object by appending text: cmd addLink, type LINK_KEY, end source, the
        /// build result's itemId and uri, and a comment of definition ID and label joined by a
        /// space. For example, 'nightly' and '20' give 'nightly 20'. The key order is fixed by the
        /// order of the appends.
        /// </summary>
        private static String GetReportedAgaintBuildLinkStructure(String buildUUID, String buildResultURI,
                                                                string definitionID, string resultLabel)
        {
            StringBuilder buffer = new StringBuilder();
            buffer.Append("{");
            buffer.Append("\"cmd\":");
            buffer.Append("\"addLink\"");
            buffer.Append(",");
            buffer.Append("\"type\":");
            buffer.Append("\"" + AssociateWorkItemWrapper.LINK_KEY + "\"");
            buffer.Append(",");
            buffer.Append("\"end\":\"source\"");
            buffer.Append(",");
            buffer.Append("\"itemId\":");
            buffer.Append("\"" + buildUUID + "\"");
            buffer.Append(",");
            buffer.Append("\"uri\":");
            buffer.Append("\""+buildResultURI+"\"");
            buffer.Append(",");
            buffer.Append("\"comment\":");
            buffer.Append("\"" + definitionID + " " + resultLabel + "\"");
            buffer.Append("}");
            return buffer.ToString();
        }
        /// <summary>
        /// A cancelled run does nothing; an exception or a non-OK severity is reported as a failed
        /// association. Otherwise the association event is raised so listeners can react to the new
        /// link.
        /// </summary>
        private static void FinishedAssociateWorkItems(AssociateWorkItemWrapper argument, AssociateWorkItemWrapper result,
                                                       Boolean isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    ExceptionHandler.Handle(WorkItemUIResourceUtil.AssociateWorkItemMsg, WorkItemUIResourceUtil.ErrorAssociateWorkItem, exception);
                    return;
                }

                // A null ResultDTO is treated as success.
                if ((result.ResultDTO != null) && (result.ResultDTO.Severity != WorkItemOperation.OK))
                {
                    ExceptionHandler.Handle(WorkItemUIResourceUtil.AssociateWorkItemMsg, WorkItemUIResourceUtil.ErrorAssociateWorkItem, exception);
                    return;
                }
                // The AssociateWorkItemWrapper is the sender, and the event args carry the build
                // result that was linked.
                BuildsEventMediator.DefaultInstance.RaiseAssociatedWorkItemEvent(argument, new BuildResultEditorClickEventArgs(argument.wrapper));

            }
            catch (Exception ex)
            {
                // Failures while reporting, or inside event listeners, end up here with the same
                // message.
                ExceptionHandler.Handle(WorkItemUIResourceUtil.AssociateWorkItemMsg, WorkItemUIResourceUtil.ErrorAssociateWorkItem, ex);
            }
        }
        #endregion
    }
}
