using System;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.internalimpl;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// This is a tree item for both query and folder type. They are distinguished using
    /// ScmTreeItemType type for this class.
    /// </summary>
    public class ScmFolderOrQueryTreeItem : ScmTreeItem, IPersistTreeItemData
    {
        /// <summary>
        /// Constructor used from expanding tree item.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="type">type</param>
        /// <param name="ohandle">TreeItemData for tree</param> 
        public ScmFolderOrQueryTreeItem(String name, ScmTreeItemType type, object ohandle)
            : base(name, type, null, ohandle)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strname">name</param>
        /// <param name="scmTreeItemType">type</param>
        /// <param name="parent">Parent of this tree</param>
        /// <param name="ohandle">TreeItemData for tree</param>
        public ScmFolderOrQueryTreeItem(String strname, ScmTreeItemType scmTreeItemType, TreeItem parent, object ohandle)
            : base(strname, scmTreeItemType, parent, ohandle)
        {
        }
    }
}
