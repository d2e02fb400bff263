using System;

namespace com.ibm.team.foundation.ui.events
{
    /// <summary>
    /// Carries the top-level items of a tree that has just been (re)built, so contributors can add
    /// their own root nodes to it.
    /// </summary>
    public class TreeLoadedEventArgs : EventArgs
    {
        public TreeItems items;

        public TreeLoadedEventArgs(TreeItems items)
        {
            this.items = items;
        }
    }
}
