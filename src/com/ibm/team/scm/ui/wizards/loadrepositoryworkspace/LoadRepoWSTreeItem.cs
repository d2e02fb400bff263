/*
 * Tree node for the load wizard that carries a LoadRepoWSTreeItemType alongside the name, parent
 * and optional handle kept by the base TreeItem.
 */
using com.ibm.team.foundation.ui;
using System;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class LoadRepoWSTreeItem : TreeItem
    {
        private LoadRepoWSTreeItemType type;

        public LoadRepoWSTreeItemType Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Shorter form for nodes without a handle; it forwards null as the handle.
        /// </summary>
        public LoadRepoWSTreeItem(String name, LoadRepoWSTreeItemType type, TreeItem parent)
            : this(name, type, parent, null)
        {

        }

        public LoadRepoWSTreeItem(String name, LoadRepoWSTreeItemType type, TreeItem parent, Object Handle)
            : base(name, null, parent, Handle)
        {

            this.Type = type;

        }


    }

}
