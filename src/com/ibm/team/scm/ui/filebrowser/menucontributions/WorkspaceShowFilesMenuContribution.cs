/*
 * Builds the "show repository files" menu item for a workspace element. Each call creates a
 * WorkspaceShowFileHandler bound to that workspace. It attaches the handler through a
 * CommandBinding on the item for the shared ShowRepositoryFiles command. The item also gets a
 * fixed automation id, so UI automation can find it.
 */
using System.Windows.Automation;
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
    public class WorkspaceShowFilesMenuContribution : MenuContribution
    {

        private readonly IRepositoryFileBrowserView sccProviderPkg;
        public WorkspaceShowFilesMenuContribution(IRepositoryFileBrowserView sccProviderPkg)
        {
            this.sccProviderPkg = sccProviderPkg;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
        {

            WorkspaceWrapper workspaceWrapper = element as WorkspaceWrapper;
            // Any element that is not a workspace yields null, so no item is contributed.
            if (workspaceWrapper == null) { return null; }

            WorkspaceShowFileHandler workspaceShowFileHandler = new WorkspaceShowFileHandler(sccProviderPkg, workspaceWrapper);

            // Binding on the item means its enabled state and execution come from this workspace's
            // handler.
            CommandBinding commandBinding = new CommandBinding(ShowFileCommands.ShowRepositoryFiles,
                                                           workspaceShowFileHandler.CmdExecuted, workspaceShowFileHandler.CmdCanExecute);


            ContributedMenuItem returnValue = new ContributedMenuItem()
            {
                Command = ShowFileCommands.ShowRepositoryFiles,
                Header = RepositoryBrowserResources.ShowRepositoryFiles_Menu,
                Icon = ImagePool.GetImage("filesystem_view.gif"),
                SnapsToDevicePixels = true,
                CommandBindings = { commandBinding },
                MenuGroup = MenuGroup.NEW,
                Relevance = 9
            };

            // A fixed AutomationId lets automated UI tests locate this menu item by id.
            AutomationProperties.SetAutomationId(returnValue, "RtcNet_WorkspaceShowFilesMenu");
            return returnValue;
        }
    }
}
