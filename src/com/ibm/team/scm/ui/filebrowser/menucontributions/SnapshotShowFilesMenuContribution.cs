/*
 * Builds the "show repository files" menu item for a snapshot element. Each call creates a new
 * SnapshotShowFileHandler for that snapshot. The item carries its own CommandBinding tying the
 * shared ShowRepositoryFiles command to that handler, so executing and enabling the item act on
 * the right snapshot.
 */
using System.Windows.Input;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.filebrowser.commands;
using com.ibm.team.scm.ui.filebrowser.handlers;
using com.ibm.team.scm.ui.filebrowser.resources;


namespace com.ibm.team.scm.ui.filebrowser.menucontributions
{
    public class SnapshotShowFilesMenuContribution : MenuContribution
    {

        private readonly IRepositoryFileBrowserView sccProviderPkg;
        public SnapshotShowFilesMenuContribution(IRepositoryFileBrowserView sccProviderPkg)
        {
            this.sccProviderPkg = sccProviderPkg;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
        {

            SnapshotWrapper snapshotWrapper = element as SnapshotWrapper;
            // Any element that is not a snapshot gets null, meaning this contribution adds no
            // item.
            if (snapshotWrapper == null) { return null; }

            SnapshotShowFileHandler showFileHandler = new SnapshotShowFileHandler(sccProviderPkg, snapshotWrapper);

            // The binding lives on the item itself, so routing from this item reaches this
            // snapshot's handler and not a handler for another element.
            CommandBinding commandBinding = new CommandBinding(ShowFileCommands.ShowRepositoryFiles,
                                                           showFileHandler.CmdExecuted, showFileHandler.CmdCanExecute);


            return
            new ContributedMenuItem()
            {
                Command = ShowFileCommands.ShowRepositoryFiles,
                Header = RepositoryBrowserResources.ShowRepositoryFiles_Menu,
                Icon = ImagePool.GetImage("filesystem_view.gif"),
                SnapsToDevicePixels = true,
                MenuGroup = MenuGroup.NEW,
                Relevance = 9,
                CommandBindings = { commandBinding }
            };

        }
    }
}
