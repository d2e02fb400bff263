/*
 * Builds a "Show History" menu item bound to a FileHistoryHandler for a single file item. Both
 * entry points cast to FileItemWrapper, build a handler and pass it to GetMenuItem, which fills in
 * the shared command, header, group, relevance and icon.
 */
using com.ibm.team.foundation.ui.registry;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;


namespace com.ibm.team.scm.ui.historyview.menucontributions {
    /// <summary>
    /// Contributes "Show History" for a single file item.
    /// </summary>
    public class FileHistoryMenuContribution : MenuContribution {

        /// <summary>
        /// Passed unchanged to every handler this contribution builds.
        /// </summary>
        private readonly IHistoryViewPackage historyViewPackage;

        public FileHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {
            this.historyViewPackage = historyViewPackage;
        }

        /// <summary>
        /// A non-file element yields null. The handler is built without a parent view because only
        /// the element is known here.
        /// </summary>
        override public ContributedMenuItem CreateMenuItem(object element) {
            FileItemWrapper fileItemWrapper = element as FileItemWrapper;
            if (fileItemWrapper == null) {
                return null;
            }
            FileHistoryHandler handler = new FileHistoryHandler(historyViewPackage, fileItemWrapper);
            return GetMenuItem(handler);
        }

        override public void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A selection with zero or several elements adds no item at all, so nothing reaches
            // the result.
            if (selection.Count != 1) {
                return;
            }
            // Any other element type also adds nothing.
            FileItemWrapper fileItemWrapper = selection.SelectedElements[0] as FileItemWrapper;
            if (fileItemWrapper == null) {
                return;
            }
            // The trailing false is passed only on the selection path; the single-element path
            // uses the two-argument overload.
            FileHistoryHandler handler = new FileHistoryHandler(selection.ParentView, historyViewPackage, fileItemWrapper, false);
            result.Add(GetMenuItem(handler));
        }

        /// <summary>
        /// The handler is never null here; both callers build one before calling.
        /// </summary>
        private ContributedMenuItem GetMenuItem(FileHistoryHandler commandHandler) {
            // The collection initializer adds the handler's binding to the item's CommandBindings.
            // Command, group and relevance match the component contribution.
            return new ContributedMenuItem {
                Command = HistoryCommands.ShowHistoryView,
                Header = ScmUIHistoryViewResources.ShowHistory_Menu,
                MenuGroup = MenuGroup.OPEN,
                Relevance = 9,
                Icon = ImagePool.GetImage("historyview.gif", "EnabledIcons/"),
                CommandBindings = { commandHandler.Binding }
            };
        }
    }
}
