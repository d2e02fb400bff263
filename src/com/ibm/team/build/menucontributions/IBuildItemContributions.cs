using System;
using System.Windows.Controls;

namespace com.ibm.team.build.menucontributions
{
    /// <summary>
    /// The context menu of one kind of build tree node: built and opened on the node when the
    /// tree's context menu opens.
    /// </summary>
    public interface IBuildItemContributions
    {
        void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, Object handle);
    }
}
