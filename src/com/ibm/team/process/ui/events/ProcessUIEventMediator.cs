/*
 * Gives the process UI one shared hub, where tree and dashboard components subscribe to events and
 * other code raises them. Each event is paired with a Raise method. Some Raise methods forward
 * straight to subscribers. Child-computation events pass their whole invocation list to
 * PendingChildrenComputer and usually sort the returned items. Team-artifacts broadcasts call each
 * subscriber separately and trace its failures, and the dashboard event lets an
 * ExpanderChildrenComputer collect contributed sections. Child and section raisers return a new
 * empty list when nobody subscribes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.events;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.events
{
    /// <summary>
    /// Central place where the process UI raises and dispatches its tree and dashboard events.
    /// </summary>
    public class ProcessUIEventMediator
    {
        /// <summary>
        /// Created lazily on first access to DefaultInstance and never replaced.
        /// </summary>
        private static ProcessUIEventMediator instance = null;
        private static object lockInstance = new object();

        /// <summary>
        /// Private, so DefaultInstance is the only way to obtain the mediator.
        /// </summary>
        private ProcessUIEventMediator()
        {
        }

        /// <summary>
        /// The single shared instance.
        /// </summary>
        public static ProcessUIEventMediator DefaultInstance
        {
            get
            {
                // The lock makes concurrent first accesses create a single instance; reading
                // outside it works because the field is never reset once set.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ProcessUIEventMediator();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Subscribers compute children for an expanded project-area node.
        /// </summary>
        public event PendingChildrenComputer.GetChildrenInBackground ProjectAreaNodeExpanded;

        public List<TreeItem> RaiseProjectAreaNodeExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            if (ProjectAreaNodeExpanded != null)
            {
                // The whole invocation list goes to PendingChildrenComputer, which calls the
                // subscribers and gathers their items into one list.
                Delegate[] handlers = ProjectAreaNodeExpanded.GetInvocationList();
                List<TreeItem> children = PendingChildrenComputer.RaiseChildrenComputation(handlers, parent, monitor);
                // Sorted with TreeItemComparator so the order does not depend on subscriber order.
                children.Sort(new TreeItemComparator());
                return children;
            }
            return new List<TreeItem>();
        }

        public event PendingChildrenComputer.GetChildrenInBackground TeamArtifactNodeExpanded;

        public List<TreeItem> RaiseTeamArtifactNodeExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            if (TeamArtifactNodeExpanded != null)
            {
                Delegate[] handlers = TeamArtifactNodeExpanded.GetInvocationList();
                List<TreeItem> children = PendingChildrenComputer.RaiseChildrenComputation(handlers, parent, monitor);
                // Unlike the other child raisers, these items are returned unsorted, in the order
                // the computer produced them.
                return children;
            }
            return new List<TreeItem>();
        }

        public event EventHandler MyTeamAreasNodeExpanded;

        /// <summary>
        /// Forwards the caller's sender and arguments; exceptions from subscribers reach the
        /// caller, as in every plain forwarding raiser here.
        /// </summary>
        public void RaiseMyTeamAreasNodeExpandedEvent(object sender, EventArgs e)
        {
            if (MyTeamAreasNodeExpanded != null)
            {
                MyTeamAreasNodeExpanded(sender, e);
            }
        }

        public event PendingChildrenComputer.GetChildrenInBackground MyWorkspacesNodeExpanded;

        public List<TreeItem> RaiseMyWorkspacesNodeExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            if (MyWorkspacesNodeExpanded != null)
            {
                Delegate[] handlers = MyWorkspacesNodeExpanded.GetInvocationList();
                List<TreeItem> children = PendingChildrenComputer.RaiseChildrenComputation(handlers, parent, monitor);
                children.Sort(new TreeItemComparator());
                return children;
            }
            return new List<TreeItem>();
        }

        public event PendingChildrenComputer.GetChildrenInBackground SandboxRootExpanded;

        public List<TreeItem> RaiseSandboxRootExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            if (SandboxRootExpanded != null)
            {
                Delegate[] handlers = SandboxRootExpanded.GetInvocationList();
                List<TreeItem> children = PendingChildrenComputer.RaiseChildrenComputation(handlers, parent, monitor);
                children.Sort(new TreeItemComparator());
                return children;
            }
            return new List<TreeItem>();
        }

        public event ContextMenuEventHandler ContextMenuOpening;

        /// <summary>
        /// Subscribers receive the original ContextMenuEventArgs, so whatever they set on it is
        /// visible to the caller that raised the event.
        /// </summary>
        public void RaiseContextMenuOpeningEvent(object sender, ContextMenuEventArgs e)
        {
            if (ContextMenuOpening != null)
            {
                ContextMenuOpening(sender, e);
            }
        }

        public event MouseButtonEventHandler TeamArtifactsNodeDoubleClicked;

        public void RaiseDoubleClickedEvent(object sender, MouseButtonEventArgs e)
        {
            if (TeamArtifactsNodeDoubleClicked != null)
            {
                TeamArtifactsNodeDoubleClicked(sender, e);
            }
        }

        public event KeyEventHandler TeamArtifactsNodeEnterKeyClicked;

        public void RaiseEnterKeyClickedEvent(object sender, KeyEventArgs e)
        {
            if (TeamArtifactsNodeEnterKeyClicked != null)
            {
                TeamArtifactsNodeEnterKeyClicked(sender, e);
            }
        }

        public event KeyEventHandler TeamArtifactsNodeDeleteKeyClicked;

        public void RaiseDeleteKeyClickedEvent(object sender, KeyEventArgs e)
        {
            if (TeamArtifactsNodeDeleteKeyClicked != null)
            {
                TeamArtifactsNodeDeleteKeyClicked(sender, e);
            }
        }

        public event PendingChildrenComputer.GetChildrenInBackground WorkItemHistoryNodeExpanded;

        /// <summary>
        /// Same pattern as the project-area raiser, with results sorted by TreeItemComparator.
        /// </summary>
        public List<TreeItem> RaiseWorkItemHistoryNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            if (WorkItemHistoryNodeExpanded != null)
            {
                Delegate[] handlers = WorkItemHistoryNodeExpanded.GetInvocationList();
                List<TreeItem> children = PendingChildrenComputer.RaiseChildrenComputation(handlers, parent, monitor);
                children.Sort(new TreeItemComparator());
                return children;
            }
            return new List<TreeItem>();
        }

        public event MouseEventHandler OnDragTreeViewItem;

        /// <summary>
        /// Passes the original mouse arguments through unchanged.
        /// </summary>
        public void RaiseOnDragTreeViewItemEvent(object sender, MouseEventArgs e)
        {
            if (OnDragTreeViewItem != null)
            {
                OnDragTreeViewItem(sender, e);
            }
        }

        public event EventHandler<TreeLoadedEventArgs> TeamArtifactsLoaded;

        /// <summary>
        /// The sender passed to subscribers is the mediator, not the tree. Each subscriber runs in
        /// its own try block, so one failure does not stop the rest; DynamicInvoke wraps a
        /// subscriber's exception in TargetInvocationException, and the traced text includes it.
        /// </summary>
        public void RaiseTeamArtifactsLoaded(TreeLoadedEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsLoaded: Raising TAN Loaded");
            if (TeamArtifactsLoaded != null)
            {
                Delegate[] handlers = TeamArtifactsLoaded.GetInvocationList();
                foreach (Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessUIEventMediator::RaiseTeamArtifactsLoaded: Error responding to TAN Loaded : " + ex.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsLoaded: Completed TAN Loaded");
        }

        public event EventHandler<TeamArtifactsDomainChangeArgs> TeamArtifactsDomainAdded;

        /// <summary>
        /// Same isolated per-subscriber dispatch as RaiseTeamArtifactsLoaded, with trace lines
        /// before and after.
        /// </summary>
        public void RaiseTeamArtifactsDomainAdded(TeamArtifactsDomainChangeArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsDomainAdded: Raising TAN domain added");
            if (TeamArtifactsDomainAdded != null)
            {
                Delegate[] handlers = TeamArtifactsDomainAdded.GetInvocationList();
                foreach (Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessUIEventMediator::RaiseTeamArtifactsDomainAdded: Error responding to TAN domain added : " + ex.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsDomainAdded: Completed TAN domain added");
        }

        public event EventHandler<TeamArtifactsDomainChangeArgs> TeamArtifactsDomainRemoved;

        /// <summary>
        /// Same isolated dispatch for domain removal; a failing subscriber is traced and the
        /// remaining ones still run.
        /// </summary>
        public void RaiseTeamArtifactsDomainRemoved(TeamArtifactsDomainChangeArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsDomainRemoved: Raising TAN Domain removed");
            if (TeamArtifactsDomainRemoved != null)
            {
                Delegate[] handlers = TeamArtifactsDomainRemoved.GetInvocationList();
                foreach (Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessUIEventMediator::RaiseTeamArtifactsDomainRemoved: Error responding to TAN domain removed : " + ex.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessUIEventMediator::RaiseTeamArtifactsDomainRemoved: Completed TAN domain removed");
        }

        public event ExpanderChildrenComputer.GetContributedSections TeamDashboardLoaded;

        /// <summary>
        /// The mediator only gathers the subscribers; sectionProvider calls them and builds the
        /// returned sections.
        /// </summary>
        public List<AbstractExpanderItem> RaiseTeamDashboardLoadedEvent(ExpanderChildrenComputer sectionProvider, IProgressMonitor monitor)
        {
            if (TeamDashboardLoaded != null)
            {
                Delegate[] handlers = TeamDashboardLoaded.GetInvocationList();
                return sectionProvider.PopulateContributedSections(handlers, monitor);
            }
            return new List<AbstractExpanderItem>();
        }

        public event EventHandler CollapseAllNodes;

        /// <summary>
        /// The tree is passed as sender so subscribers can tell which tree to collapse.
        /// </summary>
        public void RaiseCollapseAllNodesEvent(TreeView tree, EventArgs e)
        {
            if (CollapseAllNodes != null)
            {
                CollapseAllNodes(tree, e);
            }
        }
    }
}
