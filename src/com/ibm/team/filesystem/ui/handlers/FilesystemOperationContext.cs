using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// An operation context bound to the Pending Changes view its operation was started from.
    /// </summary>
    public abstract class FilesystemOperationContext : OperationContext
    {
        protected FilesystemOperationContext(AbstractPendingChangesControl parentControl)
        {
            ParentControl = parentControl;
        }

        public AbstractPendingChangesControl ParentControl { get; private set; }
    }

    /// <summary>
    /// Makes the operation context a handler of the Pending Changes view runs its operation in;
    /// the host gives its own (e.g. one that unloads and reloads the projects an accept changes).
    /// </summary>
    public abstract class FilesystemOperationContextManager
    {
        public abstract FilesystemOperationContext CreateFilesystemOperationContext(AbstractPendingChangesControl control);
    }
}
