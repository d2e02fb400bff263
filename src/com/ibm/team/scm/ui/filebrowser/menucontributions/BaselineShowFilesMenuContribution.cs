/*
 * Contributes the repository-files menu item for baselines. CreateMenuItem returns an item only
 * for a BaselineWrapper, pairing a new BaselineShowFileHandler with the ShowRepositoryFiles
 * command through a CommandBinding that the item carries itself.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using MessageBox = System.Windows.Forms.MessageBox;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.filebrowser.commands;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.filebrowser.handlers;
using System.Windows.Input;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.filebrowser.resources;
using System.Windows.Automation;

namespace com.ibm.team.scm.ui.filebrowser.menucontributions
{
	public class BaselineShowFilesMenuContribution : MenuContribution
	{
        private readonly IRepositoryFileBrowserView sccProviderPkg;

        public BaselineShowFilesMenuContribution(IRepositoryFileBrowserView sccProviderPkg)
        {
            this.sccProviderPkg = sccProviderPkg;
        }

        public override ContributedMenuItem CreateMenuItem(object element)
		{
			// Any element that is not a BaselineWrapper, including null, yields null rather than
			// an item.
			BaselineWrapper wrapper = element as BaselineWrapper;
			if (wrapper == null)
			{
				return null;
			}

            // A fresh handler is built on each call and holds this selection's wrapper, so each
            // item's execute and can-execute checks act on the baseline it was built for.
            BaselineShowFileHandler showFilesHandler = new BaselineShowFileHandler(sccProviderPkg, wrapper);
            CommandBinding showFilesCommandBinding = new CommandBinding(ShowFileCommands.ShowRepositoryFiles, showFilesHandler.CmdExecuted, showFilesHandler.CmdCanExecute);
            // Because the binding sits in the item's own CommandBindings, the command resolves to
            // this handler from the item. The icon comes from ImagePool.GetImage, whose Image has
            // a null Source if the file could not be loaded.
            ContributedMenuItem contributedMenuItem = new ContributedMenuItem
            {
                Command = ShowFileCommands.ShowRepositoryFiles,
                Header = RepositoryBrowserResources.ShowRepositoryFiles_Menu,
                Icon = ImagePool.GetImage(ImagePool.REPOSITORYFILES_ICON),
                MenuGroup = MenuGroup.Utility,
                Relevance = 9,
                CommandBindings = { showFilesCommandBinding }
            };
            return contributedMenuItem;
		}
	}
}
