using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// A node of the pending changes tree: its kind, the sync DTO it shows (Handle), the wrapper
    /// the menus act on, and the decoration the view draws (colour, overlay, build error count).
    /// Its children are the node's own items.
    /// </summary>
    public class PCTreeItem : TreeItem
    {
        private bool expanded;
        private bool selected;
        private int buildErrorCount;
        private string displayNameColor;
        private string overlay4;

        public PCTreeItem(string name, PCTreeItemType type, PCTreeItem parent, object handle)
            : base(name, null, parent, handle)
        {
            Type = type;
        }

        public PCTreeItemType Type { get; set; }

        public Wrapper Wrapper { get; set; }

        /// <summary>The copy file area (sandbox) the node's changes live in.</summary>
        public string CFA { get; set; }

        public new PCTreeItem Parent
        {
            get { return base.Parent as PCTreeItem; }
            set { base.Parent = value; }
        }

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; OnPropertyChanged("Expanded"); }
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; OnPropertyChanged("Selected"); }
        }

        public int BuildErrorCount
        {
            get { return buildErrorCount; }
            set { buildErrorCount = value; OnPropertyChanged("BuildErrorCount"); }
        }

        public string DefaultDisplayNameColor { get; set; }

        public string DisplayNameColor
        {
            get { return displayNameColor; }
            set { displayNameColor = value; OnPropertyChanged("DisplayNameColor"); }
        }

        public string Overlay4
        {
            get { return overlay4; }
            set { overlay4 = value; OnPropertyChanged("Overlay4"); }
        }

        /// <summary>
        /// The handle of the nearest node, this one or an ancestor, whose handle is a T; null when
        /// there is none.
        /// </summary>
        public T FindHandleOfType<T>() where T : class
        {
            for (PCTreeItem item = this; item != null; item = item.Parent)
            {
                T handle = item.Handle as T;
                if (handle != null)
                {
                    return handle;
                }
            }
            return null;
        }
    }
}
