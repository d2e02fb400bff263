/*
 * Tree node for the build views that records its item type, takes its icon from that type, and
 * recomputes its sort attribute both on creation and whenever its name changes.
 */
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.build.data
{
    public class BuildTreeViewItem : TreeItem
    {

        public BuildTreeItemType Type { get; private set; }

        public BuildTreeViewItem(string name, BuildTreeItemType type, TreeItem parent)
            : base(name, BuildUtil.GetIconUri(type), parent, null)
        {
            Type = type;
            BuildUtil.SetSortAttribute(this);
        }

        protected override void NameChanged()
        {
            BuildUtil.SetSortAttribute(this);
        }
    }
}
