/*
 * Contributes a show-operation-history item for a workspace or a component. A WorkspaceWrapper is
 * tried first, then a ComponentWrapper that has a workspace wrapper or a describing DTO. The
 * matching OperationHistoryHandler supplies the item's command binding through GetMenuItem.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;


namespace com.ibm.team.scm.ui.historyview.menucontributions {
    public class OperationHistoryMenuContribution : MenuContribution {

        private readonly IHistoryViewPackage historyViewPackage;

        public OperationHistoryMenuContribution(IHistoryViewPackage historyViewPackage) {
            this.historyViewPackage = historyViewPackage;
        }

        override public void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
            OperationHistoryHandler handler = null;
            // This method does not return early, so a selection that yields no handler still
            // reaches result.Add below.
            if (selection.Count == 1) {
                WorkspaceWrapper workspace = selection.SelectedElements[0] as WorkspaceWrapper;
                if (workspace != null) {
                    handler = new OperationHistoryHandler(selection.ParentView, historyViewPackage, workspace);
                } else {
                    ComponentWrapper component = selection.SelectedElements[0] as ComponentWrapper;
                    if (component != null && (component.WorkspaceWrapper != null || component.DescribingDTO != null)) {
                        handler = new OperationHistoryHandler(selection.ParentView, historyViewPackage, component);
                    }
                }
            }
            // With no handler, for example on a two-element selection, the added item has the
            // command but no binding.
            result.Add(GetMenuItem(handler));
        }

        override public ContributedMenuItem CreateMenuItem(object element) {
            OperationHistoryHandler handler = null;
            WorkspaceWrapper workspace = element as WorkspaceWrapper;
            if (workspace != null) {
                // No parent view is passed when building from a bare element.
                handler = new OperationHistoryHandler(null, historyViewPackage, workspace);
            } else {
                ComponentWrapper component = element as ComponentWrapper;
                if (component == null) {
                    // Elements that are neither workspaces nor usable components return null, so
                    // no item is contributed for them.
                    return null;
                }
                if (component.WorkspaceWrapper == null && component.DescribingDTO == null) {
                    return null;
                }
                handler = new OperationHistoryHandler(null, historyViewPackage, component);
            }
            return GetMenuItem(handler);
        }

        private ContributedMenuItem GetMenuItem(OperationHistoryHandler commandHandler) {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Command = HistoryCommands.ShowHistoryView;
            item.Header = ScmUIHistoryViewResources.ShowOperationHistory_Menu;
            // The binding is added only when a handler exists; the header, group, relevance and
            // icon are set either way.
            if (commandHandler != null) {
                item.CommandBindings.Add(commandHandler.Binding);
            }
            item.MenuGroup = MenuGroup.OPEN;
            item.Relevance = 9;
            item.Icon = ImagePool.GetImage("histstream.gif", "EnabledIcons/");
            return item;
        }
    }
}
