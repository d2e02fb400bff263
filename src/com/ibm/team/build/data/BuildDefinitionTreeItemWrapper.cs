using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.build.data {

    /// <summary>
    /// This class was created to maintain a reference to by BuildDefinitionTreeItemData in the TreeViewItemData tree
    /// to the TreeItem given by the BuildDefinitionController in the TreeViewHost
    /// </summary>
    public class BuildDefinitionTreeItemWrapper {

        /// <summary>
        /// Both references are fixed at construction and pair one definition with its tree node.
        /// </summary>
        public BuildDefinitionWrapper Wrapper { get; private set; }

        public TreeItem Item { get; private set; }

        public BuildDefinitionTreeItemWrapper(BuildDefinitionWrapper wrapper, TreeItem item)
        {
            this.Wrapper = wrapper;
            this.Item = item;
        }
    }
}
