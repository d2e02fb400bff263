/*
 * A reports tree node that records whether it is a domain, folder or report, and calls
 * SetSortAttribute when it is made.
 */
namespace com.ibm.team.reports.data
{
    using System;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.reports.util;

    public class ReportsTreeViewItem : TreeItem
    {
        public ReportsTreeItemType Type { get; private set; }

        public ReportsTreeViewItem(String name, ReportsTreeItemType type, TreeItem parent)
            : base(name, null, parent, null)
        {
            this.Type = type;
            ReportsUtil.SetSortAttribute(this);
        }
    }
}
