/*
 * Contributes the repository-files menu item for components, built the same way as the baseline
 * item with two differences. It declines components that have neither a workspace wrapper nor a
 * describing DTO, and it tags the item with an automation id. The item carries its own
 * CommandBinding from ShowRepositoryFiles to a ComponentShowFileHandler made for that one wrapper.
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
	public class ComponentShowFilesMenuContribution : MenuContribution
	{
        private readonly IRepositoryFileBrowserView sccProviderPkg;

        public ComponentShowFilesMenuContribution(IRepositoryFileBrowserView sccProviderPkg)
        {
            this.sccProviderPkg = sccProviderPkg;
        }

        public override ContributedMenuItem CreateMenuItem(
			object element)
		{
			// Non-component elements, and null, produce no item.
			ComponentWrapper wrapper = element as ComponentWrapper;
			if (wrapper == null)
			{
				return null;
			}

            // Decorators can call this in busy UI, ignore if it might cause freeze.
            if (wrapper.WorkspaceWrapper == null && wrapper.DescribingDTO == null)
            {
                return null;
            }

            // The execute and can-execute callbacks both come from this per-call handler, so the
            // item's enabled state reflects this component.
            ComponentShowFileHandler showFilesHandler = new ComponentShowFileHandler(sccProviderPkg, wrapper);
            CommandBinding showFilesCommandBinding = new CommandBinding(ShowFileCommands.ShowRepositoryFiles, showFilesHandler.CmdExecuted, showFilesHandler.CmdCanExecute);
            ContributedMenuItem contributedMenuItem = new ContributedMenuItem
            {
                Command = ShowFileCommands.ShowRepositoryFiles,
                Header = RepositoryBrowserResources.ShowRepositoryFiles_Menu,
                Icon = ImagePool.GetImage(ImagePool.REPOSITORYFILES_ICON),
                SnapsToDevicePixels = true,
                CommandBindings = { showFilesCommandBinding },
                MenuGroup = MenuGroup.Utility,
                Relevance = 7
            };

            // A fixed automation id lets UI automation find this item by id rather than by its
            // localized header.
            AutomationProperties.SetAutomationId(contributedMenuItem, "RtcNet_ComponentShowFilesMenu");

            return contributedMenuItem;
		}
	}
}
