using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Base of the accept handlers: the accept runs in the operation context the host's manager
    /// makes for the Pending Changes view (e.g. unloading and reloading the projects it changes).
    /// </summary>
    public abstract class WorkspaceUpdateByAcceptHandler : AbstractPendingChangesHandler
    {
        protected WorkspaceUpdateByAcceptHandler(DependencyObject parentControl, ICommand command)
            : base(parentControl, command)
        {
        }

        protected WorkspaceUpdateByAcceptHandler(AbstractPendingChangesControl control, ICommand command, FilesystemOperationContextManager contextManager)
            : base(control, command)
        {
            if (contextManager != null && control != null)
            {
                OperationContext = contextManager.CreateFilesystemOperationContext(control);
            }
        }

        /// <summary>The operation, once the host's context knows the items it changes.</summary>
        protected AbstractOperation InContext(List<PCTreeItem> items, AbstractOperation operation)
        {
            if (OperationContext != null)
            {
                OperationContext.SetContext(items);
            }
            return operation;
        }
    }
}
