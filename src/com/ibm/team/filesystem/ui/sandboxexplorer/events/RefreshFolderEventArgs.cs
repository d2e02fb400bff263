using System.Collections.Generic;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.events
{
    /// <summary>The folders of a sandbox whose nodes are to be read again.</summary>
    public class RefreshFolderEventArgs : SandboxOperationWithProgressEventArgs
    {
        public readonly IList<string> refreshedFolders;

        public RefreshFolderEventArgs(SandboxWorkingCopy sandbox, IList<string> refreshedFolders, IProgressMonitor monitor)
            : base(sandbox, monitor)
        {
            this.refreshedFolders = refreshedFolders;
        }
    }
}
