using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// The handler behind the package's own menu items on repository objects: executing the item
    /// asks the factory for the operation (null: nothing to do, e.g. a dialog was cancelled) and
    /// runs it in the background under the item's title.
    /// </summary>
    internal class OperationMenuCommandHandler : OperationCommandHandler
    {
        private readonly string title;
        private readonly Func<AbstractOperation> createOperation;

        public OperationMenuCommandHandler(DependencyObject parent, string title, Func<AbstractOperation> createOperation)
            : base(parent, new RoutedCommand())
        {
            this.title = title;
            this.createOperation = createOperation;
        }

        public override string ActionTitle
        {
            get { return title; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return createOperation();
        }

        /// <summary>
        /// A menu item for the selection's view whose command runs the factory's operation (in the
        /// given operation context, if any).
        /// </summary>
        public static ContributedMenuItem CreateMenuItem(Selection selection, string header, MenuGroup group, int relevance,
            Func<AbstractOperation> createOperation, OperationContext context = null)
        {
            OperationMenuCommandHandler handler = new OperationMenuCommandHandler(selection.ParentView, header, createOperation);
            handler.OperationContext = context;
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = header;
            item.MenuGroup = group;
            item.Relevance = relevance;
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);
            return item;
        }

        /// <summary>
        /// The selected elements as T, or null when the selection is empty or holds anything else.
        /// </summary>
        public static List<T> SelectedAll<T>(Selection selection) where T : class
        {
            if (selection.Count == 0 || !selection.AreAllOfType(typeof(T)))
            {
                return null;
            }
            List<T> list = new List<T>();
            foreach (object o in selection.SelectedElements)
            {
                list.Add((T)o);
            }
            return list;
        }
    }
}
