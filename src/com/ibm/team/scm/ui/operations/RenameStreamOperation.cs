/*
 * Renames a stream on the server through the filesystem client's workspace rename, then writes the
 * new name into the stream's DTO. Progress uses ten units: one before the single cancellation
 * check, eight for the server call and one in finally. IsCancellable becomes false once the server
 * call has returned.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.operations
{
    class RenameStreamOperation : AbstractOperation
    {
        public string NewName { get; private set; }
        public ITeamRepository Repository { get; private set; }
        public StreamWorkingCopy Stream { get; private set; }
        public bool IsCancellable { get; private set; }

        public RenameStreamOperation(ITeamRepository repository, StreamWorkingCopy stream, string newName)
        {
            Repository = repository;
            Stream = stream;
            NewName = newName;
            IsCancellable = true;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The progress message uses the stream's current name, which is the name before the
            // rename.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SCMUILibraryResources.RENAME_STREAM_MESSAGE, this.Stream.DTO.Name), 10);
            try
            {
                monitor.Worked(1);
                // Cancellation is checked only before the server call. After that point the rename
                // goes ahead.
                if (monitor.Canceled)
                {
                    throw new System.OperationCanceledException();
                }
                // Streams are renamed through the same client method as workspaces, using the
                // stream's DTO.
                FilesystemClient.DefaultInstance.RenameWorkspace(Repository, Stream.DTO, NewName, new SubProgressMonitor(monitor, 8));
                IsCancellable = false;
                // The DTO takes the new name only after the server call succeeds, so a failure
                // leaves the old name.
                Stream.DTO.Name = NewName;
                return true;
            }
            finally
            {
                // This runs on every exit path, including cancellation, so the monitor always gets
                // its last unit and Done.
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }

}
