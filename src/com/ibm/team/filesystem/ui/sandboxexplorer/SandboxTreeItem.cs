using System;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// A folder or file node of the Sandbox Explorer: its handle is the SandboxItemWrapper of
    /// the file system entry, and it carries the source control glyphs the tree draws around the
    /// icon (an underlay and four overlays). Folders sort before files, each by name.
    /// </summary>
    public class SandboxTreeItem : TreeItem
    {
        private Uri overlay1;
        private Uri overlay2;
        private Uri overlay3;
        private Uri overlay4;
        private Uri underlay;

        public SandboxTreeItem(string name, SandboxTreeItemType type, TreeItem parent, SandboxItemWrapper wrapper)
            : base(name, null, parent, wrapper)
        {
            Type = type;
        }

        public SandboxTreeItemType Type { get; private set; }

        /// <summary>The full path of the file or folder; null for a node without a wrapper.</summary>
        public string FullName
        {
            get
            {
                SandboxItemWrapper wrapper = Handle as SandboxItemWrapper;
                return wrapper == null || wrapper.Handle == null ? null : wrapper.Handle.FullName;
            }
        }

        /// <summary>The sort key: folders (and the sandbox) first, then files, each by name.</summary>
        public string GroupAndName
        {
            get { return (Type == SandboxTreeItemType.FILE ? "1" : "0") + Name; }
        }

        public Uri Overlay1
        {
            get { return overlay1; }
            set { overlay1 = value; OnPropertyChanged("Overlay1"); }
        }

        public Uri Overlay2
        {
            get { return overlay2; }
            set { overlay2 = value; OnPropertyChanged("Overlay2"); }
        }

        public Uri Overlay3
        {
            get { return overlay3; }
            set { overlay3 = value; OnPropertyChanged("Overlay3"); }
        }

        public Uri Overlay4
        {
            get { return overlay4; }
            set { overlay4 = value; OnPropertyChanged("Overlay4"); }
        }

        public Uri Underlay
        {
            get { return underlay; }
            set { underlay = value; OnPropertyChanged("Underlay"); }
        }
    }
}
