using System;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Tells that the sandbox information cache changed. With statusOnly only decorations (locks,
    /// ignores) changed, so the tree's folders need not be read again.
    /// </summary>
    public class SandboxCacheEventArgs : EventArgs
    {
        public readonly bool statusOnly;

        public SandboxCacheEventArgs(bool statusOnly)
        {
            this.statusOnly = statusOnly;
        }
    }
}
