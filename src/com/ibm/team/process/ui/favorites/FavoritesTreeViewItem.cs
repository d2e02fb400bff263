/*
 * A favorites tree node that records its TATreeItemType and keeps its sort attribute in step with
 * its name. The constructor sets the attribute, and NameChanged resets it through FavoritesUtil.
 */
using System;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.process.ui.favorites
{
    public class FavoritesTreeViewItem : TreeItem
    {
        public TATreeItemType Type { get; private set; }
        public FavoritesTreeViewItem(String name, TATreeItemType type, TreeItem parent, object handle)
            : base(name, null, parent, handle)
        {
            Type = type;
            Overlay1 = null;
            FavoritesUtil.SetSortAttribute(this);
            
        }

        /// <summary>
        /// Calls the constructor without an icon first, so the type and sort attribute are set
        /// before Icon is assigned.
        /// </summary>
        public FavoritesTreeViewItem(String name, TATreeItemType type, Uri icon, TreeItem parent, object handle)
            : this(name, type, parent, handle)
        {
            this.Icon = icon;
        }

        protected override void NameChanged()
        {
            FavoritesUtil.SetSortAttribute(this);
        }

        public Uri Overlay1
        {
            get;
            set;
        }

    }
}
