/*
 * Deliver context for Visual Studio that binds the operation context to a pending changes control
 * and runs the pre-deliver checks. Callers get flow targets from GetTargetsToAnalyze, then can
 * stop on HasProcessErrors, AnalyzeWorkspace or AnalyzeFiles. Each of these publishes an advise
 * through CoreEventsMediator when delivery should halt. The analysis methods return true to
 * continue and false to stop. Where the analyzer allows it, the user can override a failed
 * analysis by pressing OK.
 */
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.advicehandlers.cleanworkspace;
using com.ibm.team.filesystem.ui.codetools;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using Microsoft.VisualStudio.Shell;

using System.Collections.Generic;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class VisualStudioDeliverContext : IDeliverContext
    {
        /// <summary>
        /// Assigned before the setter validates, so it holds the new value even when the setter
        /// throws.
        /// </summary>
        private DependencyObject uiContext;

        public OperationContext DeliverOperationContext { get; set; }

        /// <summary>
        /// The setter requires DeliverOperationContext to be an OperationInPartialCheckInContext
        /// and the value to be a PendingChangesControl, and copies the control into that context;
        /// otherwise it throws TeamRepositoryException. Replacing DeliverOperationContext
        /// afterwards does not rebind the control, so set it before UIContext.
        /// </summary>
        public DependencyObject UIContext
        {
            get { return this.uiContext; }
            set
            {
                this.uiContext = value;
                OperationInPartialCheckInContext operationContext = this.DeliverOperationContext
                      as OperationInPartialCheckInContext;
                if (operationContext == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "VisualStudioDeliverContext : Invalid operation context");
                    throw new TeamRepositoryException(FilesystemUIResources.InvalidOperationContext);
                }

                if (!(this.uiContext is PendingChangesControl))
                {
                    RTCTrace.Msg(TraceLevel.Error, "VisualStudioDeliverContext : Invalid UI context");
                    throw new TeamRepositoryException(FilesystemUIResources
                            .Error_Need_Pending_Changes_For_Deliver);
                }

                operationContext.Control = this.uiContext as PendingChangesControl;
            }
        }

        public VisualStudioDeliverContext()
        {
            // Set here so a new instance already passes the UIContext setter's type check.
            this.DeliverOperationContext = new OperationInPartialCheckInContext();
        }

        public List<FlowTargetData> GetTargetsToAnalyze(IEnumerable<PCTreeItem> treeitems)
        {
            return FlowTargetAnalyzer.GetTargetsToAnalyze(treeitems);
        }

        /// <summary>
        /// Stops at the first target whose process configuration could not be read. It publishes
        /// one error advise naming that project area and repository, and returns true. A null list
        /// or a list without errors returns false.
        /// </summary>
        public bool HasProcessErrors(List<FlowTargetData> flowTargetData)
        {            
            if (flowTargetData != null)
            {
                foreach (FlowTargetData data in flowTargetData)
                {
                    // if process information is not available due to some error, return
                    if (data.ProcessError)
                    {
                        OperationData opData = new GenericOperation(data.RepositoryURL, Severity.ERROR, FilesystemUIResources.DeliverMsg);

                        // The Reason joins the formatted failure text and the
                        // ignoring-preconditions text as "first. second".
                        SubOperationData subOp = new SubOperationData(data.RepositoryURL)
                        {
                            Severity = Severity.ERROR,
                            Message = FilesystemUIResources.DeliverChanges,
                            Problem = FilesystemUIResources.FailedReadingProcessConfiguration,
                            Data = null,
                            Reason = string.Format(
                                    "{0}. {1}",
                                    string.Format(FilesystemUIResources.FailedReadingProcessConfMsg, data.ProjectAreaName, data.RepositoryURL),
                                    FilesystemUIResources.IgnoringPreConditionsMessaage)
                        };
                        opData.AddAdvise(subOp);

                        // throw the event
                        com.ibm.team.foundation.core.events.CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(
                                    new OperationData[1] { opData }, false);

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false when the control is not a PendingChangesControl. Runs the workspace
        /// analysis only when the analyzer says it should. A failure with at least one advise
        /// returns true if the user presses OK (offered only when override is allowed); otherwise
        /// it publishes all advises and returns false. A failure with no advises, a success, or a
        /// skipped analysis all return true.
        /// </summary>
        public bool AnalyzeWorkspace(List<FlowTargetData> flowTargetData, AbstractPendingChangesControl abstractControl)
        {
            PendingChangesControl control = abstractControl as PendingChangesControl;
            if (control == null)
            {
                return false;
            }
            WorkspaceAnalyzer analyzer = new WorkspaceAnalyzer(control.GetIScmFunctions(), flowTargetData);
            if (analyzer.ShouldAnalyzeWorkspace())
            {
                analyzer.RunAnalysis();

                // if Workspace Analysis fails, before delivering display the result
                if (!analyzer.Success)
                {
                    List<SubOperationData> advises = analyzer.Advises;
                    // display the analysis result with all advises
                    if (advises != null && advises.Count > 0)
                    {
                        // Stays null when override is not allowed, so the check below falls
                        // through to raising the advise.
                        MessageBoxResult? dialogResult = null;
                        if (analyzer.CanOverride)
                        {
                            dialogResult = MessageDialog.OkCancel(FilesystemUIResources.DeliverChanges,
                                              FilesystemUIResources.DeliverWarningBuildErrors, MessageBoxResult.Cancel);
                        }

                        if (dialogResult.HasValue && dialogResult.Value == MessageBoxResult.OK)
                        { // user pressed ok -> continue deliver
                            return true;
                        }

                        // user pressed cancel or override not allowed -> raise advise and terminate deliver
                        OperationData opData = new GenericOperation(string.Empty, Severity.INFO, FilesystemUIResources.DeliverMsg);

                        foreach (SubOperationData subOp in advises)
                        {
                            opData.AddAdvise(subOp);
                        }

                        // throw an event
                        com.ibm.team.foundation.core.events.CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(
                                    new OperationData[1] { opData }, false);

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false when the control is not a PendingChangesControl. Runs code analysis and
        /// unit tests as two separate gates, each only when the analyzer asks for it and each
        /// judged by CheckAnalysis with its own override prompt. Stopping at the first gate means
        /// the tests never run.
        /// </summary>
        public bool AnalyzeFiles(List<FlowTargetData> flowTargetData, AbstractPendingChangesControl abstractControl)
        {
            PendingChangesControl control = abstractControl as PendingChangesControl;
            if (control == null)
            {
                return false;
            }

            CodeAnalyzer analyzer = new CodeAnalyzer(control.GetIScmFunctions(), flowTargetData);
            if (analyzer.ShouldRunCodeAnalysis())
            {
                analyzer.RunAnalysis();

                if (!this.CheckAnalysis(analyzer, FilesystemUIResources.DeliverWarningBuildErrors))
                {
                    return false;
                }
            }

            // Checked whether or not code analysis ran, so unit tests can run on their own.
            if (analyzer.ShouldRunUnitTests())
            {
                analyzer.RunTest();

                if (!this.CheckAnalysis(analyzer, FilesystemUIResources.ConfirmUnitTestRunErrorMsg))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Makes the same decision as the failure branch of AnalyzeWorkspace, using the prompt text
        /// passed in. Returns true on success, on a failure with no advises, or when the user
        /// presses OK. Otherwise it publishes all advises under one INFO operation and returns
        /// false.
        /// </summary>
        private bool CheckAnalysis(CodeAnalyzer analyzer, string overridePromptStr)
        {
            // if analysis fails, before delivering display the result
            if (!analyzer.Success)
            {
                List<SubOperationData> advises = analyzer.Advises;
                // display the analysis result with all advises
                if (advises != null && advises.Count > 0)
                {
                    // Stays null when override is not allowed, which forces the advise path below.
                    MessageBoxResult? dialogResult = null;
                    if (analyzer.CanOverride)
                    {
                        dialogResult = MessageDialog.OkCancel(FilesystemUIResources.DeliverChanges, 
                                            overridePromptStr, MessageBoxResult.Cancel);
                    }

                    if (dialogResult.HasValue && dialogResult.Value == MessageBoxResult.OK)
                    { // user pressed ok -> continue deliver
                        return true;
                    }

                    // user pressed cancel or override not allowed -> raise advise and terminate deliver
                    OperationData opData = new GenericOperation(string.Empty, Severity.INFO, FilesystemUIResources.DeliverMsg);
                    foreach (SubOperationData subOp in advises)
                    {
                        opData.AddAdvise(subOp);
                    }

                    // throw an event
                    com.ibm.team.foundation.core.events.CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(
                                new OperationData[1] { opData }, false);

                    return false;
                }
            }

            return true;
        }
    }
}
