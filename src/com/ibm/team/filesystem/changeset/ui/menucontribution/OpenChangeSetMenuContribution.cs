/*
 * Builds one "open" context-menu item for a selection made up only of change sets or only of gap
 * ports, turning each element into a change set wrapper and collecting its id.
 * GetContributedMenuItem does the work, and two virtual hooks, PrepareMenuItem and GetMenuHandler,
 * let a subclass change the label, relevance and handler while keeping the ShowInChangeSetView
 * command. The item is shown disabled when the selected elements come from more than one
 * repository URL.
 */
using com.ibm.team.filesystem.ui.commands;
using System;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.changeset.resources;
using System.Windows.Input;
using com.ibm.team.foundation.ui.registry;
using System.Windows.Controls;
using com.ibm.team.scm.ui;
using System.Collections.Generic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm;

namespace com.ibm.team.filesystem.changeset.ui.menucontribution
{
    /// <summary>
    /// Uses the related-change-sets label, relevance 9 (above the base's 8) and an
    /// OpenRelatedChangeSetsHandler. Everything else comes from the base class.
    /// </summary>
    public class OpenRelatedChangeSetsMenuContribution : OpenChangeSetMenuContribution
    {
        public OpenRelatedChangeSetsMenuContribution(IChangeSetExplorerViewProvider changeSetExplorerPackage) : base(changeSetExplorerPackage)
        {
        }

        protected override void PrepareMenuItem(ContributedMenuItem menuItem)
        {
            menuItem.Header = (ChangeSetExplorerResources.OpenRelatedChangeSets_Menu);
            menuItem.MenuGroup = (MenuGroup.OPEN);
            menuItem.Relevance = (9);
        }

        protected override BaseHandler GetMenuHandler(ChangeSetWrapper[] csWrappers)
        {
            return new OpenRelatedChangeSetsHandler(changeSetExplorerPackage, csWrappers);
        }
    }

    public class OpenChangeSetMenuContribution : MenuContribution
    {
        /// <summary>
        /// Protected so the subclass can pass it to the handler it creates.
        /// </summary>
        protected readonly IChangeSetExplorerViewProvider changeSetExplorerPackage;

        public OpenChangeSetMenuContribution(IChangeSetExplorerViewProvider changeSetExplorerPackage)
        {
            this.changeSetExplorerPackage = changeSetExplorerPackage;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Null means the selection is not suitable, and nothing is added.
            ContributedMenuItem item = GetContributedMenuItem(selection);
            if (item != null)
            {
                result.Add(item);
            }
        }

        public ContributedMenuItem GetContributedMenuItem(Selection selection)
        {
            bool isChangesetSelection = false, isGapSelection = false;
            // The change set check runs first, so the port branch only applies when the selection
            // is not all change sets.
            if (selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                isChangesetSelection = true;
            }
            else if (selection.AreAllOfType(typeof(PortWrapper)))
            {
                isGapSelection = true;
            }
            if (!isChangesetSelection && !isGapSelection)
            {
                return null;
            }
            // Both lists are sized to the selection; the handler gets the wrappers and the command
            // gets the ids, both in selection order.
            List<ChangeSetWrapper> csWrappers = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            List<String> selectedCsIds = new List<string>(selection.SelectedElements.Length);
            if (isChangesetSelection)
            {
                foreach (Object element in selection.SelectedElements)
                {
                    ChangeSetWrapper csWrapper = element as ChangeSetWrapper;
                    if (csWrapper != null)
                    {
                        // A single outgoing or gap change set suppresses the whole menu item, not
                        // just that element.
                        if (csWrapper.ViewHint == WrapperViewContext.VIEW_OUTGOING || csWrapper.ViewHint == WrapperViewContext.VIEW_GAP)
                        {
                            // Ignore outgoing and gap changesets in CSE
                            return null;
                        }
                        csWrappers.Add(csWrapper);
                        selectedCsIds.Add(csWrapper.ChangeSetId);
                    }
                }
            }
            else
            {
                foreach (Object element in selection.SelectedElements)
                {
                    if (element is PortWrapper)
                    {
                        PortWrapper portWrapper = element as PortWrapper;
                        ChangeSetSyncDTO csDto = portWrapper.SourceChangeSet;
                        // The wrapper takes its repository, id, comment, author and date from the
                        // port's source change set, and its workspace and component from the port
                        // itself.
                        ChangeSetWrapper csWrapper = new ChangeSetWrapper(csDto.RepositoryUrl, portWrapper.Workspace.ItemId,
                            portWrapper.ComponentWrapper.ComponentId, portWrapper.ComponentWrapper.ComponentName, csDto.ChangeSetItemId, csDto.ChangeSetComment,
                            csDto.AuthorContributorItemId, csDto.AuthorContributorName, csDto.LastChangeFormattedDate, null, WrapperContext.CONTEXT_NONE, null);
                        csWrappers.Add(csWrapper);
                        selectedCsIds.Add(csWrapper.ChangeSetId);
                    }
                }
            }
            BaseHandler handler = GetMenuHandler(csWrappers.ToArray());
            CommandBinding commandBinding =
                new CommandBinding(ChangeSetExplorerCommands.ShowInChangeSetView, handler.CmdExecuted,
                                   handler.CmdCanExecute);
            var menuItem = new ContributedMenuItem();
            PrepareMenuItem(menuItem);
            menuItem.Icon = SCMImageCollection.GetImage("chg_explorer.gif");
            // A disabled item gets no command, binding or parameter; it only has IsEnabled set to
            // false.
            if (ShouldEnableMenu(selection))
            {
                menuItem.CommandParameter = selectedCsIds.ToArray();
                menuItem.CommandBindings.Add(commandBinding);
                menuItem.Command = (ChangeSetExplorerCommands.ShowInChangeSetView);
            }
            else
            {
                menuItem.IsEnabled = false;
            }
            return menuItem;
        }

        /// <summary>
        /// The first non-null repository URL becomes the reference, and each later element must
        /// equal it. For example, URLs A, A, B return false at the third element. An empty
        /// selection returns true.
        /// </summary>
        private static bool ShouldEnableMenu(Selection selection)
        {
            String selectedRepositoryUrl = null;
            foreach (Wrapper wrapper in selection.SelectedElements)
            {
                if (selectedRepositoryUrl == null)
                {
                    selectedRepositoryUrl = wrapper.RepositoryURL;
                }
                else if (!selectedRepositoryUrl.Equals(wrapper.RepositoryURL))
                {
                    // Selections from different repositories are not supported here
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Default label for opening in the change set explorer, at relevance 8.
        /// </summary>
        protected virtual void PrepareMenuItem(ContributedMenuItem menuItem)
        {
            menuItem.Header = (ChangeSetExplorerResources.OpenInChangesetExplorer_Menu);
            menuItem.MenuGroup = (MenuGroup.OPEN);
            menuItem.Relevance = (8);
        }

        /// <summary>
        /// Default handler, which receives the wrappers built in GetContributedMenuItem.
        /// </summary>
        protected virtual BaseHandler GetMenuHandler(ChangeSetWrapper[] csWrappers)
        {
            return new OpenChangeSetItemHandler(changeSetExplorerPackage, csWrappers);
        }
    }
}
