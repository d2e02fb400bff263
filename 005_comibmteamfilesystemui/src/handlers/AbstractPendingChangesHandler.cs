using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Base of the operation handlers of the Pending Changes view: executing asks CreateOperation
    /// for the operation, lets PreRun veto it, then runs it with the status viewer.
    /// </summary>
    public abstract class AbstractPendingChangesHandler : OperationCommandHandler
    {
        protected AbstractPendingChangesHandler(DependencyObject parentControl, ICommand command)
            : base(parentControl, command)
        {
        }

        /// <summary>The Pending Changes view the handler was made for; null for other parents.</summary>
        protected AbstractPendingChangesControl PendingChangesControl
        {
            get { return ParentControl as AbstractPendingChangesControl; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            AbstractOperation operation = CreateOperation(sender, args);
            if (operation != null && PreRun(operation))
            {
                RunOperationWithProgressViewer(operation);
            }
        }

        /// <summary>
        /// Called before the operation is run; false cancels the run.
        /// </summary>
        public virtual bool PreRun(AbstractOperation operation)
        {
            return true;
        }

        /// <summary>
        /// Runs the operation; when preRunDone is false PreRun is asked first.
        /// </summary>
        protected void RunOperationWithProgressViewer(AbstractOperation operation, bool preRunDone)
        {
            if (!preRunDone && !PreRun(operation))
            {
                return;
            }
            RunOperationWithProgressViewer(operation);
        }

        /// <summary>
        /// An operation acts on one sandbox (the last artifact's copy file area is the one sent),
        /// so it is offered only when every selected node lies in the same sandbox.
        /// </summary>
        protected bool ShouldEnable(List<PCTreeItem> items)
        {
            return HaveOneSandbox(items);
        }

        /// <summary>True when every node has a sandbox (its own or an ancestor's) and it is the same one.</summary>
        public static bool HaveOneSandbox(IEnumerable<PCTreeItem> items)
        {
            string sandbox = null;
            foreach (PCTreeItem item in items)
            {
                string cfa = GetSandbox(item);
                if (cfa == null)
                {
                    return false;
                }
                if (sandbox == null)
                {
                    sandbox = cfa;
                }
                else if (!string.Equals(sandbox, cfa, System.StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return sandbox != null;
        }

        /// <summary>The copy file area of the node or its nearest ancestor that has one.</summary>
        public static string GetSandbox(PCTreeItem item)
        {
            for (PCTreeItem node = item; node != null; node = node.Parent)
            {
                if (!string.IsNullOrEmpty(node.CFA))
                {
                    return node.CFA;
                }
            }
            return null;
        }
    }
}
