/*
 * Builds the two ignore-related context menu items for a selection in a view. Menu items are only
 * offered when every selected element is a persistent file or folder ResourceWrapper with a
 * non-empty parent folder that the SyncCache does not already report as ignored. If any element
 * fails a check, the method returns and adds nothing. If the selection spans more than one
 * workspace, or any element's component is a sync DTO that is not loaded, both items are still
 * added but disabled. Otherwise each item is bound to its own IgnoreHandler over the same resource
 * list; the two handlers differ only by their boolean flag.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.sync;
using System;

namespace com.ibm.team.scm.ui.menucontributions
{
    // represents a class that provides ignore functionality to the SCMNavigator view.
    public class IgnoreMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // exit if nothing is selected
            if (selection.SelectedElements.Length == 0)
            {
                return;
            }

            // exit if we arent selecting anything that is a resource wrapper
            if (!selection.AreAllOfType(typeof(ResourceWrapper)))
            {
                return;
            }

            // perform a sanity check to ensure that all elements are persistent and resources
            List<ResourceWrapper> resources = new List<ResourceWrapper>(selection.SelectedElements.Length);

            bool incompleteLoad = false;
            bool differentWorkspaces = false;

            // The first element's workspace is the reference value, and every element, including
            // the first, is compared against it in the loop.
            string firstWorkspaceId = (selection.SelectedElements[0] as ResourceWrapper).WorkspaceId;

            foreach (ResourceWrapper resource in selection.SelectedElements)
            {
                // The checks are all-or-nothing: one element that is not persistent, or is neither
                // a file nor a folder, removes the whole contribution rather than being skipped.
                if (resource.ViewHint != WrapperViewContext.Persistent ||
                   (resource.ContextHint != WrapperContext.File && resource.ContextHint != WrapperContext.Folder))
                {
                    return;
                }

                string parentFolder = ResilientPath.GetDirectoryName(resource.RelativePath);
                // A null or empty parent folder, either before or after it is converted to a
                // resilient path, also ends the method without adding items.
                if (String.IsNullOrEmpty(parentFolder))
                {
                    return;
                }

                parentFolder = ResilientPath.GetResilientPath(parentFolder);

                if (String.IsNullOrEmpty(parentFolder))
                {
                    return;
                }

                // Items are offered only when no element in the selection is already ignored; a
                // mix of ignored and non-ignored elements yields no menu.
                if (SyncCache.Instance.IsIgnored(resource.RelativePath))
                {
                    return;
                }

                // Only a ComponentSyncDTO whose Loaded is false marks the load as incomplete; a
                // null ComponentWrapper or any other DTO type leaves the items enabled.
                if (resource.ComponentWrapper != null && resource.ComponentWrapper.DescribingDTO is ComponentSyncDTO &&
                    !(resource.ComponentWrapper.DescribingDTO as ComponentSyncDTO).Loaded)
                {
                    incompleteLoad = true;
                }

                if (!firstWorkspaceId.Equals(resource.WorkspaceId))
                {
                    differentWorkspaces = true;
                }

                resources.Add(resource);
            }

            // exit if there are no resources selected
            if (resources.Count == 0)
            {
                return;
            }

            ContributedMenuItem addToIgnoreList = new ContributedMenuItem();
            ContributedMenuItem removeFromIgnoreList = new ContributedMenuItem();

            addToIgnoreList.Header = SCMUILibraryResources.Ignore_Menu;
            addToIgnoreList.MenuGroup = MenuGroup.ACTIONS;
            // The two items share the ACTIONS group and carry different Relevance values, 9 here
            // and 8 for the second item.
            addToIgnoreList.Relevance = 9;

            removeFromIgnoreList.Header = SCMUILibraryResources.AddToIgnore_Menu;
            removeFromIgnoreList.MenuGroup = MenuGroup.ACTIONS;
            removeFromIgnoreList.Icon = SCMImageCollection.GetImage(SCMImageCollection.ADD_TO_IGNORELIST_OVR);
            removeFromIgnoreList.Relevance = 8;

            // Disabled items are still added to result, so the user sees them greyed out instead
            // of missing.
            if (differentWorkspaces || incompleteLoad)
            {
                addToIgnoreList.IsEnabled = false;
                removeFromIgnoreList.IsEnabled = false;
            }
            else
            {
                // Both handlers receive the same resources list and parent view, and only the last
                // argument differs (false here, true below). Each handler's CmdCanExecute can
                // still disable its item at run time.
                IgnoreHandler ignoreHandler = new IgnoreHandler(selection.ParentView, resources, false);

                CommandBinding ignoreCommand = new CommandBinding(SCMUILibraryCommands.Ignore,
                    new ExecutedRoutedEventHandler(ignoreHandler.CmdExecuted),
                    new CanExecuteRoutedEventHandler(ignoreHandler.CmdCanExecute));

                addToIgnoreList.Command = SCMUILibraryCommands.Ignore;
                addToIgnoreList.CommandBindings.Add(ignoreCommand);

                IgnoreHandler unIgnoreHandler = new IgnoreHandler(selection.ParentView, resources, true);

                CommandBinding unIgnoreCommand = new CommandBinding(SCMUILibraryCommands.AddToIgnore,
                    new ExecutedRoutedEventHandler(unIgnoreHandler.CmdExecuted),
                    new CanExecuteRoutedEventHandler(unIgnoreHandler.CmdCanExecute));

                removeFromIgnoreList.Command = SCMUILibraryCommands.AddToIgnore;
                removeFromIgnoreList.CommandBindings.Add(unIgnoreCommand);
            }

            // The items are appended in a fixed order: the item built as addToIgnoreList first,
            // then removeFromIgnoreList.
            result.Add(addToIgnoreList);
            result.Add(removeFromIgnoreList);
        }
    }
}
