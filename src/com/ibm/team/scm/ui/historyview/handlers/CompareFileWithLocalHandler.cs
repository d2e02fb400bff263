using System;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.historyview.commands;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Handler to compare a change or incoming change with local file
    /// </summary>
    public class CompareFileWithLocalHandler : OperationCommandHandler
    {
        private readonly FileItemWrapper input;
        private readonly string changeSetItemId;
        private readonly string stateId;

        /// <summary>
        /// Construcstor for CompareFileWithLocalHandler
        /// </summary> 
        /// <param name="parent">parent object</param>
        /// <param name="input">input wrapper for the file</param>
        /// <param name="changeSetItemId">id of the change set</param>
        /// <param name="stateId">id of the state</param>
        public CompareFileWithLocalHandler(DependencyObject parent, FileItemWrapper input, string changeSetItemId, string stateId)
            : base(parent, HistoryCommands.CompareWithLocal)
        {
            // The state id may be null; the operation then checks that the change set really
            // touches the file.
            this.input = input;
            this.changeSetItemId = changeSetItemId;
            this.stateId = stateId;
        }

        /// <summary>
        /// Action title for operation
        /// </summary>
        public override string ActionTitle
        {
            get
            {
                return ScmUILibraryCommonMessages.CompareWithLocal;
            }
        }

        /// <summary>
        /// error message which appears in case of exception while performing the operation
        /// </summary>
        protected override string ErrorMessage
        {
            get
            {
                return ScmUIHistoryViewResources.ComparingWithLocalFile_error_message;
            }
        }

        /// <summary>
        /// Create operation which compares the selected file with local
        /// </summary>
        /// <param name="sender">whom to send this operation</param>
        /// <param name="ea">eventargs for this operation</param>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new CompareFileWithLocalOperation(input, changeSetItemId, stateId);
        }

        /// <summary>
        /// This method is called when the operation has been run
        /// </summary>
        /// <param name="operation">executed operation</param>
        /// <param name="result">operation result</param>
        /// <param name="cancelled">Did user cancel operation?</param>
        /// <param name="error">reason for error in failure</param>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // External compare preference failures go to a dedicated handler instead of the
            // generic error display.
            if (error is ExternalComparePreferencesException)
            {
                com.ibm.team.filesystem.ui.util.CompareUtility.HandleExternalCompareFailure(((ExternalComparePreferencesException)error).error);
            }
            else
            {
                base.RunCompleted(operation, result, cancelled, error);
            }
        }
    }
}
