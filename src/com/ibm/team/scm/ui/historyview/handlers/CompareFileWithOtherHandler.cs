using System;
using System.Drawing;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Handler to compare a change or incoming change with another change or incoming change
    /// </summary>
    public class CompareFileWithOtherHandler : OperationCommandHandler
    {
        private readonly FileItemWrapper input;
        /// <summary>
        /// The array is passed through to the operation, which fills in missing state ids, path
        /// hints and labels in place.
        /// </summary>
        private CompareFileData[] fileData;

        /// <summary>
        /// Construcstor for CompareFileWithOtherHandler
        /// </summary>
        /// <param name="parent">parent object</param>
        /// <param name="input">input wrapper for the file</param>
        /// <param name="fileData">compare file data</param>
        public CompareFileWithOtherHandler(DependencyObject parent, FileItemWrapper input, CompareFileData[] fileData)
            : base(parent, HistoryCommands.CompareWithOther)
        {
            this.input = input;
            this.fileData = fileData;
        }

        /// <summary>
        /// Action title for operation
        /// </summary>
        public override string ActionTitle
        {
            get
            {
                return ScmUILibraryCommonMessages.CompareWithOther;
            }
        }

        /// <summary>
        /// error message which appears in case of exception while performing the operation
        /// </summary>
        protected override string ErrorMessage
        {
            get
            {
                return ScmUIHistoryViewResources.CompareFileWithOtherBinding_error;
            }
        }

        /// <summary>
        /// Create operation which compares the selected file with other
        /// </summary>
        /// <param name="sender">whom to send this operation</param>
        /// <param name="ea">eventargs for this operation</param>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // If the parent is not a HistoryView this passes null, and the nearest-change search
            // then returns null.
            return new CompareFileWithOtherOperation(input, fileData, ParentControl as HistoryView);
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
            // A missing change in the searched range is shown as information, not as an operation
            // error.
            if (error is ChangeNotFoundException)
            {
                WPFUtil.ShowModalDialog(new BasicMessageDialog(ParentControl, ScmUIHistoryViewResources.CompareDialogTitle, ScmUIHistoryViewResources.NoDifferenceBetweenSelectedInputs, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK));
            }
            else if (error is com.ibm.team.filesystem.client.ExternalComparePreferencesException)
            {
                com.ibm.team.filesystem.ui.util.CompareUtility.HandleExternalCompareFailure(((com.ibm.team.filesystem.client.ExternalComparePreferencesException)error).error);
            }
            else
            {
                base.RunCompleted(operation, result, cancelled, error);
            }
        }
    }
}
