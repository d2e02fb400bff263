using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Base of the deliver handlers: a run that ended in an error, a cancellation or a failed
    /// deliver goes to HandleDeliverCancellationOrErrors (which subclasses refine, e.g. for
    /// conflicts), a successful one to the usual completion; the operation context follows both.
    /// </summary>
    public abstract class AbstractDeliverHandler : AbstractPendingChangesHandler
    {
        protected AbstractDeliverHandler(DependencyObject parentControl, ICommand command)
            : base(parentControl, command)
        {
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            if (result && !cancelled && error == null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }
            try
            {
                HandleDeliverCancellationOrErrors(operation, result, cancelled, error);
            }
            finally
            {
                if (OperationContext != null)
                {
                    OperationContext.PostRunOperation(operation, this, cancelled || error != null);
                }
            }
        }

        /// <summary>
        /// Reports the error, the cancellation or the failed deliver, then calls PostRun.
        /// </summary>
        protected virtual void HandleDeliverCancellationOrErrors(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            bool exceptionOrCancelled = cancelled || error != null;
            if (error != null)
            {
                foundation.ui.ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, error);
            }
            else if (cancelled)
            {
                foundation.ui.MessageDialog.Info(ParentControl, foundation.ui.util.CommonMessages.CANCELED_OPERATION_TITLE, foundation.ui.util.CommonMessages.CANCELED_OPERATION_MESSAGE);
            }
            else if (!result)
            {
                HandleOperationFailure(operation);
            }
            PostRun(operation, exceptionOrCancelled);
        }

        /// <summary>
        /// The name of a component the deliver failed on, as the operation knows it; empty when it
        /// does not.
        /// </summary>
        protected virtual string GetFailingComponentName(AbstractDeliverOperation abstractOperation, string componentId)
        {
            return string.Empty;
        }
    }
}
