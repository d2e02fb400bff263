/*
 * Fetches one baseline's properties from the repository in the background and then shows them in a
 * dialog. PerformExecute hands GetBaselineProperties to an OperationRunner with a progress dialog.
 * The runner passes the result, the cancel flag or the error to OnBaselinePropertiesComplete.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common.wrappers;
using System;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.handlers
{
    public class BaselinePropertiesHandler : CommandHandler
    {
        private readonly BaselineWrapper baselineWrapper;

        public BaselinePropertiesHandler(BaselineWrapper baselineWrapper)
            : base(null, SCMUILibraryCommands.BaselineProperties)
        {
            this.baselineWrapper = baselineWrapper;
        }

        public override string ActionTitle
        {
            get { return SCMUILibraryResources.BaselinePropertiesBinding_error_title; }
        }

        protected override string ErrorMessage
        {
            get { return SCMUILibraryResources.BaselinePropertiesBinding_error_message; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            IProgressViewer progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.GETTING_BASELINE_PROPERTIES);
            OperationRunner<BaselineWrapper, BaselineDTO> operationRunner = new OperationRunner<BaselineWrapper, BaselineDTO>(progressViewer);
            operationRunner.Run(GetBaselineProperties, baselineWrapper, OnBaselinePropertiesComplete);
        }

        /// <summary>
        /// Runs inside the operation runner. It asks the filesystem client for the single wrapped
        /// baseline, with refresh set so the values are fetched again, and returns the first
        /// baseline from the response.
        /// </summary>
        BaselineDTO GetBaselineProperties(BaselineWrapper baselineWrapper, IProgressMonitor monitor)
        {
            // All 10 units of work go to the GetBaselines sub-monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GETTING_BASELINE_PROPERTIES, 10);

            try
            {
                ParmsGetBaselines parms = new ParmsGetBaselines() { repositoryUrl = baselineWrapper.RepositoryURL, baselineItemIds = new string[] { baselineWrapper.BaselineItemId }, refresh = true };
                GetBaselinesDTO dto = FilesystemClient.DefaultInstance.GetBaselines(parms, new SubProgressMonitor(monitor, 10));
                return dto.BaselinesInRepository[0];
            }
            finally
            {
                // Done is called in finally, so progress ends whether the fetch returns or throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// A cancelled run shows nothing. A failed run is reported with the handler's title and
        /// message. Only a successful result opens the properties dialog.
        /// </summary>
        protected void OnBaselinePropertiesComplete(BaselineWrapper input, BaselineDTO result, bool cancelled, Exception error)
        {
            if (cancelled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.HandleException(ActionTitle, ErrorMessage, error);
                return;
            }
            
            BaselinePropertiesDialog dlg = new BaselinePropertiesDialog(ParentControl, result);
            dlg.ShowDialog();
        }
    }
}
