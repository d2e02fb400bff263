/*
 * Marks a tree node as a source work item; every constructor argument passes straight to TreeItem.
 */
using System;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.workitem.wizards
{
    public class SourceWorkItemTreeItem : TreeItem
    {
        public SourceWorkItemTreeItem(string name, Uri icon, TreeItem parent, bool? isTicked, object handle)
            : base(name, icon, parent, isTicked, handle)
        { }
    }
}
