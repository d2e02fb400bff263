/*
 * Carries a parent tree item and an array of names for an operation on containers under it. Both
 * are stored as given, without copying or null checks.
 */
using System;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.common.events
{
    public class ContainerOperationEventArgs : EventArgs
    {
        public readonly TreeItem parentItem;
        public readonly String[] names;

        public ContainerOperationEventArgs(TreeItem parentItem, string[] names)
        {
            this.parentItem = parentItem;
            this.names = names;
        }
    }
}
