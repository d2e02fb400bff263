using System;
using csc = com.ibm.team.filesystem.common;

namespace com.ibm.team.filesystem.common.events
{
    /// <summary>
    /// Event args that are used to distinguish the noification of reconnect.
    /// </summary>
    public class SandboxEventArgs : EventArgs
    {
        /// <summary>
        /// The working copy is shared by reference with whoever raised the event.
        /// </summary>
        public readonly csc.SandboxWorkingCopy sandbox;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sandbox"></param>
        public SandboxEventArgs(csc.SandboxWorkingCopy sandbox)
        {
            this.sandbox = sandbox;
        }
    }
}
