/*
 * Contributes a show-history menu item for a component. Both entry points accept only a
 * ComponentWrapper that has a workspace wrapper or a describing DTO. Each builds a
 * ComponentHistoryHandler for that component and wraps its command binding in a menu item from
 * GetMenuItem.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.menucontributions {

    public class ComponentHistoryMenuContribution : MenuContribution {

        private readonly IHistoryViewPackage _historyViewPackage;

        public ComponentHistoryMenuContribution(IHistoryViewPackage historyViewPackage){
            _historyViewPackage = historyViewPackage;
        }

        override public void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
            ComponentHistoryHandler handler = null;
            // A multi-element or empty selection contributes nothing, and so does a selected
            // element of another type.
            if (selection.Count != 1) return;
            
            ComponentWrapper component = selection.SelectedElements[0] as ComponentWrapper;
            
            if (component == null) return;
            
            // Components with neither a workspace wrapper nor a describing DTO are skipped here,
            // and CreateMenuItem skips them the same way.
            if (component.WorkspaceWrapper == null && component.DescribingDTO == null) return;
            
            handler = new ComponentHistoryHandler(selection.ParentView, _historyViewPackage, component);
            result.Add(GetMenuItem(handler));
        }

        override public ContributedMenuItem CreateMenuItem(object element) {
            ComponentWrapper component = element as ComponentWrapper;
            if (component == null) {
                return null;
            }
            if (component.WorkspaceWrapper == null && component.DescribingDTO == null) {
                return null;
            }
            // No parent view is available on this path, so the handler is built without one.
            ComponentHistoryHandler handler = new ComponentHistoryHandler(_historyViewPackage, component);
            return GetMenuItem(handler);
        }

        private ContributedMenuItem GetMenuItem(ComponentHistoryHandler commandHandler) {
            
            ContributedMenuItem item = new ContributedMenuItem {
                Command = HistoryCommands.ShowHistoryView,
                Header = ScmUIHistoryViewResources.ShowHistory_Menu,
                MenuGroup = MenuGroup.OPEN,
                Relevance = 9,
                Icon = ImagePool.GetImage("historyview.gif", "EnabledIcons/"),
            };
            // A null handler yields an item that has the command but no binding for it.
            if (commandHandler != null) {
                item.CommandBindings.Add(commandHandler.Binding); 
            }
            return item;
        }
    }
}
