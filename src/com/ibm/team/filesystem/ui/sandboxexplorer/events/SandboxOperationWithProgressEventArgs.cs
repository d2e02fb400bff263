using System;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.events
{
    /// <summary>A sandbox to work on, with the monitor of the operation that does it.</summary>
    public class SandboxOperationWithProgressEventArgs : EventArgs
    {
        public readonly SandboxWorkingCopy sandbox;

        public readonly IProgressMonitor monitor;

        public SandboxOperationWithProgressEventArgs(SandboxWorkingCopy sandbox, IProgressMonitor monitor)
        {
            this.sandbox = sandbox;
            this.monitor = monitor;
        }
    }
}
