/*
 * Base class for check-box tree rules. UpdateCheckStates either runs the subclass's
 * UpdateGrayState at once or, for an initial set, queues that work on the dispatcher given to the
 * constructor. The static helpers let subclasses set an item's state and test whether any child is
 * checked.
 */
using System;
using System.Threading;
using System.Windows.Threading;

namespace com.ibm.team.foundation.ui
{
    public abstract class CheckStrategy
    {
        private readonly Dispatcher dispatcher;

        protected CheckStrategy(Dispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new ArgumentException("Dispatcher can not be null");
            }
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// When isInitialSet is true, the work is queued at Normal priority and runs later on the
        /// dispatcher's thread, so callers see no change on return. In that queued work a null
        /// oldState just checks the item instead of recomputing gray states.
        /// </summary>
        public virtual void UpdateCheckStates(CheckboxTreeItem item, bool? oldState, bool updateParent, bool updateChildren, bool isInitialSet)
        {
            if (isInitialSet)
            {
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    if (oldState == null)
                    {
                        item.IsChecked = true;
                    }
                    else
                    {
                        UpdateGrayState(item, updateParent, updateChildren, isInitialSet);
                    }
                }));
            }
            else
            {
                UpdateGrayState(item, updateParent, updateChildren, false);
            }
        }

        public virtual bool? GetInitialCheckState(TreeItem parent)
        {
            return false;
        }

        protected abstract void UpdateGrayState(CheckboxTreeItem item, bool updateParent, bool updateChildren, bool isInitialSet);

        protected static void SetCheckedState(CheckboxTreeItem item, bool updateParent, bool updateChildren, bool? state)
        {
            item.SetCheckedState(state, updateParent, updateChildren, false);
        }

        /// <summary>
        /// A child counts as checked when IsChecked is true or null (indeterminate). Children that
        /// are not CheckboxTreeItem are skipped, and a parent with no children gives false.
        /// </summary>
        protected static bool HasCheckedChildren(CheckboxTreeItem parent)
        {
            foreach (TreeItem item in parent)
            {
                if (item is CheckboxTreeItem && ((CheckboxTreeItem)item).IsChecked != false)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
