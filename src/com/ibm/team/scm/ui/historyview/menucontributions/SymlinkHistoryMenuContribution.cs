/*
 * Offers "Show History" for a symbolic link item. The link wrapper is converted to a file item
 * wrapper, which is handed to a ChangeSetSymlinkHandler whose binding is attached to the menu
 * item.
 */
using com.ibm.team.foundation.ui.registry;
using System.Windows.Controls;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;


namespace com.ibm.team.scm.ui.historyview.menucontributions {
    /// <summary>
    /// Contributes "Show History" for a symbolic link by converting it to a file item and handing
    /// that to the symlink handler.
    /// </summary>
    public class SymlinkHistoryMenuContribution : MenuContribution {

        private readonly IHistoryViewPackage historyViewPackage;

        public SymlinkHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {
            this.historyViewPackage = historyViewPackage;
        }

        /// <summary>
        /// Anything other than a SymbolicLinkItemWrapper returns null.
        /// </summary>
        override public ContributedMenuItem CreateMenuItem(object element) {
            SymbolicLinkItemWrapper symlinkWrapper = element as SymbolicLinkItemWrapper;
            if (symlinkWrapper == null) {
                return null;
            }
            // The handler takes a FileItemWrapper, so the link is converted before the handler is
            // built.
            FileItemWrapper fileItem = symlinkWrapper.ConvertToFileItemWrapper();
            ChangeSetSymlinkHandler handler = new ChangeSetSymlinkHandler(historyViewPackage, fileItem);
            // The header, group, relevance and icon are the same as the file contribution's, but
            // the binding comes from the symlink handler.
            return new ContributedMenuItem {
                Command = HistoryCommands.ShowHistoryView,
                Header = ScmUIHistoryViewResources.ShowHistory_Menu,
                CommandBindings = { handler.Binding },
                MenuGroup = MenuGroup.OPEN,
                Relevance = 9,
                Icon = ImagePool.GetImage("historyview.gif", "EnabledIcons/")
            };
        }
    }
}
