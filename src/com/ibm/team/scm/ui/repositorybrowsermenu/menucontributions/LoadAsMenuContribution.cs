/*
 * Adds a Load As entry to the repository browser's context menu for a single file, folder or
 * symbolic link shown in the file browser or in search results. It picks the matching
 * LoadAsHandler and checks that the item's component belongs to a workspace that is not a stream.
 * It then binds the LoadAs command to that handler. When any check fails, no item is added.
 */
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;

using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.repositorybrowsermenu.handlers;
using com.ibm.team.scm.ui.filebrowser.commands;
using com.ibm.team.scm.rich.rest.dto;

using com.ibm.team.filesystem.ui;


using System.Collections.Generic;

namespace com.ibm.team.scm.ui.repositorybrowsermenu.menucontributions
{
    class LoadAsMenuContribution : MenuContribution
    {
        private readonly JazzSccProvider sccProviderPkg;

        public LoadAsMenuContribution(JazzSccProvider sccProviderPkg)
        {
            this.sccProviderPkg = sccProviderPkg;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Load As works on one item only, so empty, null and multiple selections get no entry.
            if ( selection == null || selection.Count != 1 )
            {
                return;
            }

            Wrapper wrapper = selection.SelectedElements[0] as Wrapper;
            if ( wrapper == null )
            {
                return;
            }

            // Only items shown in the file browser or in search results qualify.
            if ( !Object.Equals(wrapper.ViewHint, WrapperViewContext.FILE_BROWSER)
              && !Object.Equals(wrapper.ViewHint, WrapperViewContext.SEARCH) )
            {
                return;
            }

            LoadAsHandler loadAsHandler = null;
            ComponentWrapper component = null;
            if ( wrapper is FileItemWrapper )
            {
                loadAsHandler = new LoadFileAsHandler(sccProviderPkg, wrapper as FileItemWrapper, selection.ParentView);
                component = (wrapper as FileItemWrapper).ComponentWrapper;
            }
            else if ( wrapper is FolderWrapper )
            {
                loadAsHandler = new LoadFolderAsHandler(sccProviderPkg, wrapper as FolderWrapper, selection.ParentView);
                component = (wrapper as FolderWrapper).ComponentWrapper;
            }
            else if ( wrapper is SymbolicLinkItemWrapper )
            {
                // A symbolic link is converted to a file item wrapper and loaded through the file
                // handler.
                loadAsHandler = new LoadFileAsHandler(sccProviderPkg, (wrapper as SymbolicLinkItemWrapper).ConvertToFileItemWrapper(), selection.ParentView);
                component = (wrapper as SymbolicLinkItemWrapper).ComponentWrapper;
            }
            // Any other wrapper type gets no entry.
            if ( loadAsHandler == null ) return;

            WorkspaceWrapper workspaceWrapper = null;
            if ( component != null ) 
                workspaceWrapper = component.WorkspaceWrapper;

            // Items in a stream, or without a known component or workspace, get no entry; this
            // matches the workspace lookup the handler performs.
            if ( workspaceWrapper == null || workspaceWrapper.IsStream ) return;

            // Binding on the item itself connects the shared LoadAs command to this selection's
            // handler, so each menu built gets its own handler.
            CommandBinding binding = new CommandBinding(ShowFileCommands.LoadAs,
                                                        loadAsHandler.CmdExecuted,
                                                        loadAsHandler.CmdCanExecute);

            ContributedMenuItem item = new ContributedMenuItem();
            item.Command = ShowFileCommands.LoadAs;
            item.Header = ScmUILibraryCommonMessages.LoadAs;
            item.Icon = SCMImageCollection.GetImage("load_as.gif");
            item.CommandBindings.Add(binding);
            item.MenuGroup = com.ibm.team.foundation.ui.registry.MenuGroup.EDITING;
            item.Relevance = 8;
            result.Add(item);
        }
    }
}
