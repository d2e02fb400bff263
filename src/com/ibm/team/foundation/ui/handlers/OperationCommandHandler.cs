using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.foundation.ui.handlers
{
    /// <summary>
    /// A command handler whose work is an operation: executing the command asks CreateOperation
    /// for it (null: nothing to do), lets the OperationContext veto it, and runs it in the
    /// background with the status viewer of the client UI provider. RunCompleted shows an
    /// exception, hands a failed run (Run returned false) to HandleOperationFailure and ends with
    /// PostRun and the context's PostRunOperation.
    /// </summary>
    public abstract class OperationCommandHandler : CommandHandler
    {
        protected OperationCommandHandler(DependencyObject parentControl, ICommand command)
            : base(parentControl, command)
        {
        }

        public OperationContext OperationContext { get; set; }

        protected virtual AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            AbstractOperation operation = CreateOperation(sender, args);
            if (operation != null)
            {
                RunOperationWithProgressViewer(operation);
            }
        }

        /// <summary>
        /// Runs the operation in the background; the result comes to RunCompleted on the UI thread.
        /// </summary>
        protected void RunOperationWithProgressViewer(AbstractOperation operation)
        {
            if (OperationContext != null && !OperationContext.PreRunOperation(operation, this))
            {
                return;
            }
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(ParentControl, ActionTitle);
            OperationRunner<AbstractOperation, object> runner = new OperationRunner<AbstractOperation, object>(viewer);
            runner.Run(RunOperation, operation, OnRunCompleted);
        }

        private object RunOperation(AbstractOperation operation, IProgressMonitor monitor)
        {
            return operation.Run(monitor);
        }

        private void OnRunCompleted(AbstractOperation operation, object result, bool cancelled, Exception error)
        {
            RunCompleted(operation, true.Equals(result), cancelled, error);
        }

        protected virtual void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            bool exceptionOrCancelled = cancelled || error != null;
            try
            {
                if (error != null)
                {
                    ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, error);
                }
                else if (cancelled)
                {
                    MessageDialog.Info(ParentControl, CommonMessages.CANCELED_OPERATION_TITLE, CommonMessages.CANCELED_OPERATION_MESSAGE);
                }
                else if (!result)
                {
                    HandleOperationFailure(operation);
                }
                PostRun(operation, exceptionOrCancelled);
            }
            finally
            {
                if (OperationContext != null)
                {
                    OperationContext.PostRunOperation(operation, this, exceptionOrCancelled);
                }
            }
        }

        /// <summary>
        /// Called when the operation's Run returned false; true when the failure was reported.
        /// </summary>
        protected virtual bool HandleOperationFailure(AbstractOperation operation)
        {
            if (ErrorMessage == null)
            {
                return false;
            }
            MessageDialog.SimpleErrorMessage(ParentControl, ActionTitle, ErrorMessage);
            return true;
        }

        public virtual bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            return true;
        }
    }
}
