using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Expands (or collapses) the selected nodes of the Pending Changes view and everything below
    /// them; from the view's toolbar (CommandSource.PENDING_CHANGES_VIEW) the whole tree.
    /// </summary>
    public class ExpandChildrenHandler : CommandHandler
    {
        /// <summary>Where the command comes from: the view's toolbar acts on the whole tree.</summary>
        public enum CommandSource
        {
            PENDING_CHANGES_VIEW
        }

        public static readonly RoutedCommand ExpandChildrenCommand = new RoutedCommand("ExpandChildren", typeof(ExpandChildrenHandler));

        private readonly bool expand;

        public ExpandChildrenHandler(AbstractPendingChangesControl control)
            : this(control, ExpandChildrenCommand, true)
        {
        }

        protected ExpandChildrenHandler(AbstractPendingChangesControl control, ICommand command, bool expand)
            : base(control, command)
        {
            this.expand = expand;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            AbstractPendingChangesControl control = ParentControl as AbstractPendingChangesControl;
            if (control == null)
            {
                return;
            }
            IEnumerable<PCTreeItem> items = args.Parameter is CommandSource ? control.GetVisibleNodes() : control.GetSelectedItems();
            foreach (PCTreeItem item in items)
            {
                SetExpanded(item, expand);
            }
        }

        /// <summary>Sets the node and all nodes below it expanded or collapsed.</summary>
        public static void SetExpanded(PCTreeItem item, bool expanded)
        {
            item.Expanded = expanded;
            foreach (TreeItem child in item)
            {
                PCTreeItem pcChild = child as PCTreeItem;
                if (pcChild != null)
                {
                    SetExpanded(pcChild, expanded);
                }
            }
        }
    }

    /// <summary>Collapses the selected nodes (from the toolbar, the whole tree) and everything below them.</summary>
    public class CollapseChildrenHandler : ExpandChildrenHandler
    {
        public static readonly RoutedCommand CollapseChildrenCommand = new RoutedCommand("CollapseChildren", typeof(CollapseChildrenHandler));

        public CollapseChildrenHandler(AbstractPendingChangesControl control)
            : base(control, CollapseChildrenCommand, false)
        {
        }
    }
}
