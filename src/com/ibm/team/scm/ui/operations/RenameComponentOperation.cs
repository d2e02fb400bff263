/*
 * Renames a component on the server and then updates the local working copy to match. Run reports
 * progress in ten units, checks once for cancellation, and hands the rename to the filesystem
 * client. Only after that call returns does it clear IsCancellable and set the new name on the
 * component.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.operations
{

    class RenameComponentOperation : AbstractOperation
    {
        public string NewName { get; private set; }
        public ComponentWorkingCopy Component { get; private set; }
        public ITeamRepository Repository { get; private set; }
        public com.ibm.team.scm.Workspace Workspace { get; private set; }
        /// <summary>
        /// Starts true and turns false only once the server rename has returned, so it tells
        /// callers whether the rename has reached the server.
        /// </summary>
        public bool IsCancellable { get; private set; }

        public RenameComponentOperation(ITeamRepository repository, ComponentWorkingCopy component, string newName)
        {
            Repository = repository;
            // The workspace is read from the component's parent, so the component passed in must
            // not be null.
            Workspace = component.Parent;
            Component = component;
            NewName = newName;
            IsCancellable = true;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The ten units split as one unit before the cancel check, eight units for the client
            // call through a sub-monitor, and one unit in finally.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SCMUILibraryResources.RENAME_COMPONENT_MESSAGE, Component.Name), 10);
            try
            {
                monitor.Worked(1);
                
                // Cancellation is checked only here, before the server call. A cancel that arrives
                // later does not stop the rename.
                if (monitor.Canceled)
                {
                    throw new System.OperationCanceledException();
                }
                FilesystemClient.DefaultInstance.RenameComponent(Repository, Component.ItemId, NewName, new SubProgressMonitor(monitor, 8));
                IsCancellable = false;
                // The local name changes only after the server call succeeds, so a failed call
                // leaves the working copy with its old name.
                Component.SetName(NewName);
                return true;
            }
            finally
            {
                // This runs on success, on cancellation and on failure, so the monitor is always
                // finished.
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
