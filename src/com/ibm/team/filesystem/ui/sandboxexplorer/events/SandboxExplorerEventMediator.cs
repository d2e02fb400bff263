using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.events
{
    /// <summary>Computes the children of a sandbox tree node being expanded.</summary>
    public delegate List<TreeItem> SandboxNodeExpandedEventHandler(TreeItem parent, IProgressMonitor monitor);

    /// <summary>
    /// The Sandbox Explorer's events: a sandbox to explore (the tree's top level is read again),
    /// folders to refresh, nodes expanded or collapsed, the properties of items asked for, and a
    /// sandbox the user chose to explore. The On*/Raise* methods raise them to the subscribers.
    /// </summary>
    public class SandboxExplorerEventMediator
    {
        public static readonly SandboxExplorerEventMediator DefaultInstance = new SandboxExplorerEventMediator();

        public event EventHandler<SandboxOperationWithProgressEventArgs> ExploreSandbox;

        public event EventHandler<RefreshFolderEventArgs> RefreshFolders;

        public event EventHandler<SandboxEventArgs> ExpandAllNodes;

        public event EventHandler CollapseAllNodes;

        public event SandboxNodeExpandedEventHandler SandboxExplorerNodeExpanded;

        public event EventHandler<JazzPropertiesEventArgs> JazzProperties;

        public event EventHandler<SandboxEventArgs> UserInitiatedExplore;

        public void OnExploreSandbox(object sender, SandboxWorkingCopy sandbox, IProgressMonitor monitor)
        {
            ExploreSandbox?.Invoke(sender, new SandboxOperationWithProgressEventArgs(sandbox, monitor));
        }

        public void OnRefreshFolders(object sender, SandboxWorkingCopy sandbox, IList<string> refreshedFolders, IProgressMonitor monitor)
        {
            RefreshFolders?.Invoke(sender, new RefreshFolderEventArgs(sandbox, refreshedFolders, monitor));
        }

        public void RaiseExpandAllNodesEvent(object sender, SandboxWorkingCopy sandbox)
        {
            ExpandAllNodes?.Invoke(sender, new SandboxEventArgs(sandbox));
        }

        public void RaiseCollapseAllNodesEvent(object sender, EventArgs e)
        {
            CollapseAllNodes?.Invoke(sender, e);
        }

        /// <summary>The children the subscriber computes for the node; null when no one listens.</summary>
        public List<TreeItem> RaiseSandboxNodeExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            SandboxNodeExpandedEventHandler handler = SandboxExplorerNodeExpanded;
            return handler == null ? null : handler(parent, monitor);
        }

        public void OnJazzProperties(object sender, IList<string> pathList)
        {
            JazzProperties?.Invoke(sender, new JazzPropertiesEventArgs(pathList));
        }

        /// <summary>The user chose the sandbox at this path to explore.</summary>
        public void OnUserInitiatedExplore(object sender, string sandboxPath)
        {
            UserInitiatedExplore?.Invoke(sender, new SandboxEventArgs(new SandboxWorkingCopy(sandboxPath)));
        }
    }
}
