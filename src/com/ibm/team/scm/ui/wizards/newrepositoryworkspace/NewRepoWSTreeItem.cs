/*
 * Wraps a tree node for the new repository workspace wizard and records its kind, so the icon is
 * picked from that kind at construction and the kind can be read back later.
 */
using System;

using com.ibm.team.foundation.ui;


namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{

    public class NewRepoWSTreeItem : TreeItem
    {

        private NewRepoWSTreeItemType type;

        /// <summary>
        /// Creates a top-level node by passing a null parent to the full constructor.
        /// </summary>
        public NewRepoWSTreeItem(string name, NewRepoWSTreeItemType type, object ohandle): this(name, type, null, ohandle)
        {
        }

        /// <summary>
        /// The icon is looked up from the item kind before the base TreeItem is built, so the kind
        /// alone decides which image the node shows.
        /// </summary>
        public NewRepoWSTreeItem(string strname, NewRepoWSTreeItemType newRepoWsTreeItemType,
            TreeItem parent, object ohandle):
            base(strname,new NewRepoWSTreeItemUtil().GetIconUri(newRepoWsTreeItemType),parent,ohandle)
        {
            type = newRepoWsTreeItemType;
        }

        public NewRepoWSTreeItemType Type
        {
            get { return type; }
        }
    }
}
