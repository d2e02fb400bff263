/*
 * Adds a history entry to the context menu of sandbox items: the clicked wrapper is converted to a
 * history item, a handler is chosen by the item's kind, and the handler's command binding drives
 * the ShowHistoryView command.
 */
namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.filesystem.common.wrappers;
    using System.IO;
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.scm.ui.historyview.handlers;
    using com.ibm.team.scm.ui.historyview.commands; // needed for contributed Label
    using System.Windows.Threading;


    public class SandboxItemHistoryMenuContribution : MenuContribution
    {

        private readonly IHistoryViewPackage historyViewPackage;

        public SandboxItemHistoryMenuContribution(IHistoryViewPackage historyViewPackage) : base()
		{
            this.historyViewPackage = historyViewPackage;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
		{
			// The element must be a SandboxItemWrapper; anything else leaves swr null, and the
			// Handle read on the next line throws.
			SandboxItemWrapper swr = element as SandboxItemWrapper;
			FileSystemInfo fi = swr.Handle;
			CommandHandler handler = null;
			// When no history item can be derived, no handler is made and the method returns null
			// instead of a menu item.
			FileItemWrapper historyItem = SandboxItemWrapperConverter.GetFileItemWraper(swr);
			if(historyItem != null)
			{
				// The directory test runs first, so a directory that is also a symlink gets the
				// folder handler, not the symlink one.
				if(fi is DirectoryInfo)
				{
					handler = new FolderHistoryHandler(historyViewPackage, historyItem);
				}
				else if(swr.IsSymLink)
				{
                    handler = new ChangeSetSymlinkHandler(historyViewPackage, historyItem);
                } else {
					handler = new FileHistoryHandler(historyViewPackage, historyItem);
				}
			}

        if(handler != null) {
           return new ContributedMenuItem {  
                Command = HistoryCommands.ShowHistoryView,                                          // Named Action Binding: Callback for when you click on menu.
                Header = HistoryCommands.ShowHistoryView.Text,                                      // Label of Menu Item.
                CommandBindings = { handler.Binding },                                              // Let handler determine when menu item is visible.
                MenuGroup = MenuGroup.OBJECT_MODIFICATION,
                Relevance = 9,
                Icon = ImagePool.GetImage("historyview.gif", "EnabledIcons/")};
          }
          return null;
        }
     }
}
