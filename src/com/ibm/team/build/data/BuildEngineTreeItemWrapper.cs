using com.ibm.team.build.client.wrappers;
using BuildEngineWrapper = com.ibm.team.build.client.wrappers.BuildEngineWrapper;

namespace com.ibm.team.build.data {
    /// <summary>
    /// This class was created to maintain a reference to by AbstractBuildEngineTreeItemData in the TreeViewItemData tree
    /// to the TreeItem given by the BuildEnginesController in the TreeViewHost
    /// </summary>
    public class BuildEngineTreeItemWrapper {

        /// <summary>
        /// Both references are fixed at construction and pair one build engine with its tree node.
        /// </summary>
        public BuildEngineWrapper Wrapper { get; private set; }

        public BuildTreeViewItem Item { get; private set; }

        public BuildEngineTreeItemWrapper(BuildEngineWrapper wrapper, BuildTreeViewItem item)
        {
            this.Wrapper = wrapper;
            this.Item = item;
        }
    }
}
