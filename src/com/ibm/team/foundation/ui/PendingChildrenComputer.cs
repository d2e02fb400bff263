using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.resources;
using System.Windows.Threading;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.status;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.foundation.ui
{

    /// <summary>
    /// computes the children of a node in a tree in the background. meant to be
    /// used in conjunction with the CheckboxTreeView or the TreeView control.
    /// 
    /// Workflow:
    /// expand node with children to be computed
    /// readd the node after replacing its tag with the PendingChildrenTag
    /// (behind the scenes this takes off all the children and adds just one node
    /// which indicates the progress)
    /// background thread which computes the results by calling all the
    /// ChildrenProviders subscribed to the ChildrenProviders event.
    /// ResultsComputed - which does the work of removing the current nodes and
    /// adding the new nodes
    /// - raises a ChildrenAdded event once the children have been  added.
    /// 
    /// Contribute children providers
    /// - Can everyone contribute unresolved children to be resolved in the background
    /// 
    /// </summary>
    public class PendingChildrenComputer
    {
        /// <summary>
        /// place this in the owner node
        /// </summary>
        public class PendingChildrenTreeItem : TreeItem
        {
            /// <summary>
            /// called if the cancel has been requested 
            /// </summary>
            public event EventHandler CancelHandler;

            /// <summary>
            /// holds a reference to the node with the pendingChildrenComputerContribution 
            /// (so that we can start the background computation schedule only
            /// when the control is rendered)
            /// </summary>
            public UnresolvedChildrenPlaceholderItem UnresolvedChildrenPlaceholderNode;

            /// <summary>
            /// Temporarily replaces the unresolved placeholder while children load; double-click
            /// cancels through CancelHandler.
            /// </summary>
            public PendingChildrenTreeItem(TreeItem parent)
                : base(UiUtilsResources.PendingChildrenComputer_pending_node_label, null, parent)
            {
            }

            public void Cancel()
            {
                if (CancelHandler != null)
                {
                    CancelHandler(this, null);
                }
            }
        }

        /// <summary>
        /// updates the pending children placehdolder item with the progress. The only
        /// thing that is done is to compute the percentage done
        /// </summary>
        public class TreeNodeProgressViewer : IProgressViewer
        {
            readonly private Dispatcher dispatcher;
            readonly private PendingChildrenTreeItem item;
            private double progressPercentage;
            private bool updatePending = false;
            readonly private object updateLock = new object();

            public TreeNodeProgressViewer(Dispatcher dispatcher, PendingChildrenTreeItem item)
            {
                this.dispatcher = dispatcher;
                this.item = item;
            }

            public void Show(bool blocking, EventHandler cancelHandler)
            {
                if (cancelHandler != null)
                {
                    // Cancel handlers accumulate on the item and are never removed; each Show adds
                    // another.
                    item.CancelHandler += cancelHandler;
                }
            }

            public void Start()
            {
            }

            public void ProgressChanged(double progress, string task, string subTask)
            {
                lock (updateLock)
                {
                    this.progressPercentage = progress;
                    // Coalesces progress reports: at most one UI update is queued at a time and it
                    // shows the latest value when it runs.
                    if (!updatePending && progress > 0)
                    {
                        dispatcher.BeginInvoke(DispatcherPriority.DataBind,
                            new ThreadStart(UpdateStatusMessage));
                        this.updatePending = true;
                    }
                }
            }

            /// <summary>
            /// executed on the ui thread
            /// </summary>
            private void UpdateStatusMessage()
            {
                lock (updateLock)
                {
                    // Progress is truncated to whole percent, for example 42.9 shows 42.
                    item.Name = string.Format(UiUtilsResources.PendingChildrenComputer_pending_with_percent_node_label,
                        (int)(progressPercentage));
                    // Cleared under the same lock so a report arriving during the update queues a
                    // fresh one rather than being lost.
                    this.updatePending = false;
                }
            }

            public void Finish(bool cancelled)
            {
            }

            public void ShowUnhandledException(string exceptionMessage, Exception e)
            {
            }
        }

        /// <summary>
        /// an event that gets triggered once the children have been computed.
        /// </summary>
        public event EventHandler ChildrenAdded;

        /// <summary>
        /// called to compute the results in the background
        /// </summary>
        /// <param name="parent">the node that is to get more children before it is expanded</param>
        /// <param name="monitor">a monitor to plug results in and support cancelling</param>
        /// <returns>the new children items</returns>
        public delegate List<TreeItem> GetChildrenInBackground(TreeItem parent, IProgressMonitor monitor);

        public delegate void ChildrenComputed(TreeItem parent);

        /// <summary>
        /// used to fetch the children - to be added by the client using this component.
        /// </summary>
        public event GetChildrenInBackground ChildrenProviders;

        readonly private Dispatcher dispatcher;

        public PendingChildrenComputer(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        // -------- Static Utility methods 

        public static bool HasUnresolvedChildren(TreeItem parent)
        {
            return PendingChildrenComputer.getUnresolvedChildrenPlaceholderItem(parent) != null;
        }

        public static bool HasPendingChildren(TreeItem parent)
        {
            return PendingChildrenComputer.getPendingChildrenTreeItem(parent) != null;
        }

        public static UnresolvedChildrenPlaceholderItem getUnresolvedChildrenPlaceholderItem(TreeItem parent)
        {
            // Detection relies on the placeholder being the only child; a node with the
            // placeholder plus other children counts as resolved.
            if (parent.Count == 1)
            {
                return parent[0] as UnresolvedChildrenPlaceholderItem;
            }
            return null;
        }

        public static PendingChildrenTreeItem getPendingChildrenTreeItem(TreeItem parent)
        {
            if (parent.Count == 1)
            {
                return parent[0] as PendingChildrenTreeItem;
            }
            return null;
        }

        // --- Usage of the framework ----- 

        /// <summary>
        /// expands the node
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnNodeExpanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles from nested items; OriginalSource is the item actually expanded,
            // and its Header must be a TreeItem or the cast throws.
            TreeItem nodeWhichWasExpanded = (TreeItem)((TreeViewItem)e.OriginalSource).Header;
            if (nodeWhichWasExpanded != null)
            {
                StartPendingChildrenComputation(nodeWhichWasExpanded);
            }
        }
        

        /// <summary>
        /// replaces the current context of the node with pending changes
        /// and starts the computation on a different thread.
        /// </summary>
        /// <param name="parent">the node being expanded</param>
        /// <param name="callback">called once the computation is over</param>
        public void StartPendingChildrenComputation(TreeItem parent, ChildrenComputed callback=null)
        {
            UnresolvedChildrenPlaceholderItem unresolvedChildrenPlaceholderNode = getUnresolvedChildrenPlaceholderItem(parent);
            // Nodes already resolved, or already pending, start nothing, so re-expanding does not
            // restart a computation.
            if (unresolvedChildrenPlaceholderNode != null)
            {
                // replace with pending thing
                PendingChildrenTreeItem pendingChildrenTreeItem = new PendingChildrenTreeItem(parent);
                // Kept so the background step can also call providers attached to this particular
                // placeholder.
                pendingChildrenTreeItem.UnresolvedChildrenPlaceholderNode = unresolvedChildrenPlaceholderNode;
                // Replaced on the UI thread before the background work starts, so a second expand
                // sees the pending node and does nothing.
                parent[0] = pendingChildrenTreeItem;

                new OperationRunner<TreeItem, List<TreeItem>>(new TreeNodeProgressViewer(dispatcher,
                    pendingChildrenTreeItem))
                .Run(ComputeChildrenInBackground,
                    parent,
                    delegate(TreeItem argument, List<TreeItem> result, bool isCanceled, Exception exception)
                    {
                        // The completion callback runs after the tree has been updated, so it sees
                        // the new children or the error node.
                        ComputationCompleted(argument, result, isCanceled, exception);
                        if (callback != null) 
                            callback(argument);
                    });
            }
        }

        /// <summary>
        /// invokes the current subscriptions to the ChildrenProviders
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        List<TreeItem> ComputeChildrenInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            List<System.Delegate> subscribedMethods = new List<System.Delegate>();

            if (ChildrenProviders != null)
            {
                // Global providers run first, then those attached to the node's placeholder.
                subscribedMethods.AddRange(ChildrenProviders.GetInvocationList());
            }

            // Read on the background thread; if the pending node was replaced meanwhile, only
            // global providers are used.
            PendingChildrenTreeItem pendingChildren = getPendingChildrenTreeItem(parent);
            if (pendingChildren != null && pendingChildren.UnresolvedChildrenPlaceholderNode != null)
            {
                pendingChildren.UnresolvedChildrenPlaceholderNode.AddChildrenProviderDelegates(subscribedMethods);
            }
        
            if (subscribedMethods.Count > 0)
            {
                return RaiseChildrenComputation(subscribedMethods.ToArray(), parent, monitor);
            }

            // With no providers the node resolves to no children rather than staying unresolved.
            ProgressMonitorUtil.Done(monitor);
            return new List<TreeItem>();
        }

        /// <summary>
        /// synchronously calls the delegates and returns the results (consolidated)
        /// </summary>
        /// <param name="delegates">delegates to invoke</param>
        /// <param name="parent">node to expand</param>
        /// <param name="monitor">subprogressmonitor</param>
        /// <returns></returns>
        public static List<TreeItem> RaiseChildrenComputation(System.Delegate[] delegates,
                TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> result = new List<TreeItem>();
            // One unit of work per provider, each given a sub-monitor worth one unit.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                UiUtilsResources.PendingChildrenComputer_operation_description, delegates.Length);
            Exception lastException = null;
            foreach (System.Delegate childrenProvider in delegates)
            {
                try
                {
                    // DynamicInvoke wraps provider exceptions in TargetInvocationException,
                    // unwrapped below.
                    List<TreeItem> newItems = childrenProvider.DynamicInvoke(
                        new object[] { parent, new SubProgressMonitor(monitor, 1) }) as List<TreeItem>;
                    if (newItems != null)
                    {
                        result.AddRange(newItems);
                    }
                    // Checked after each provider so a cancel stops the loop between providers,
                    // discarding collected results.
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                catch (Exception e)
                {
                    if (e is TargetInvocationException)
                    {
                        e = e.InnerException;
                    }
                    // Cancellation is rethrown at once rather than treated as a provider failure.
                    if (e is OperationCanceledException)
                    {
                        throw e;
                    }
                    // Other failures are logged and the remaining providers still run; only the
                    // last exception is kept.
                    lastException = e;
                    RTCTrace.Msg(TraceLevel.Warning,
                        String.Format("Exception thrown in ChildrenProviders: {0}", e));
                }
            }
            monitor.Done();
            // if we didn't get any results but we did get an exception - return it to the caller
            if (result.Count == 0 && lastException != null)
            {
                throw lastException;
            }

            return result;

        }


        /// <summary>
        /// called once the computation has been done (on the ui thread) to replace the unresolved
        /// placeholder node with the actual results
        /// </summary>
        /// <param name="parent">node being expanded</param>
        /// <param name="result">computed children</param>
        /// <param name="isCanceled">whether the operation was cancelled</param>
        /// <param name="exception">non-null if there was an exception in computing children</param>
        private void ComputationCompleted(TreeItem parent,
            List<TreeItem> result, bool isCanceled, Exception exception)
        {

            // Cancelled nodes get a fresh unresolved placeholder, so expanding again restarts the
            // computation.
            if (isCanceled)
            {
                UnresolvedChildrenPlaceholderItem node
                    = new UnresolvedChildrenPlaceholderItem(parent, 
                    UiUtilsResources.PendingChildrenComputer_cancelled_node_label);
                parent[0] = node;
                return;
            }
            else if (exception != null)
            {
                // The error placeholder is not unresolved, so the node does not retry until
                // rebuilt; double-click shows the details.
                ExceptionPlaceholderItem node = new ExceptionPlaceholderItem(parent,
                        UiUtilsResources.PendingChildrenComputer_error_node_label, exception);
                parent[0] = node;
                RTCTrace.Msg(TraceLevel.Warning, 
                    String.Format("Problem while fetching children of {0}: {1}", parent.Name, exception));
                return;
            }

            // Clear removes the pending node; an empty result leaves the node with no children.
            parent.Clear();
            foreach (TreeItem child in result)
            {
                parent.Add(child);
            }

            if (ChildrenAdded != null)
            {
                ChildrenAdded(parent, new EventArgs());
            }
        }

        /// <summary>
        /// handles the double click if this is an exception or the pending changes node
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void OnMouseDoubleClick(object sender, EventArgs e)
        {
            TreeView treeView = sender as TreeView;
            if (treeView != null)
            {
                object selectedItem = treeView.SelectedItem;
                // Double-clicking the pending node cancels its computation; the node is replaced
                // once cancellation completes.
                if (selectedItem is PendingChildrenTreeItem)
                {
                    ((PendingChildrenTreeItem)selectedItem).Cancel();
                }
                if (selectedItem is ExceptionPlaceholderItem)
                {
                    ExceptionPlaceholderItem exceptionPlaceholderItem = (ExceptionPlaceholderItem)selectedItem;
                    WPFUtil.ShowModalDialog(new ErrorInformationDialog(Window.GetWindow(treeView),
                            new Status(Severity.ERROR, exceptionPlaceholderItem.Name, exceptionPlaceholderItem.Exception)
                        ));
                }
            }
        }


    }
}
