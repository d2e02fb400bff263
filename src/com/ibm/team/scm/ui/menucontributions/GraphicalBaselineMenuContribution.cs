/*
 * Adds a graphical-baseline history entry to a context menu when the selection is made only of
 * components. CreateMenuItems checks the element types and passes the selected elements to
 * CreateComponentContextMenu. That method narrows them to a single usable component, builds a
 * command handler for it and appends one item to the caller's collection. Nothing is returned; the
 * result collection is filled in place.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System.Windows.Controls;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using core = com.ibm.team.foundation.core;

namespace com.ibm.team.scm.ui.menucontributions
{
    public class GraphicalBaselineMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                CreateComponentContextMenu(selection.SelectedElements, result);
            }
        }

        /// <summary>
        /// The item appears only for exactly one selected component that has both a workspace id
        /// and a repository URL. Otherwise the method adds nothing.
        /// </summary>
        private static void CreateComponentContextMenu(Object[] wrappers, ICollection<ContributedMenuItem> result)
        {
            // A selection of several components adds nothing, rather than falling back to the
            // first one.
            if (wrappers.Length == 0 || wrappers.Length > 1)
            {
                return;
            }
            ComponentWrapper component = wrappers[0] as ComponentWrapper;
            if (null == component)
            {
                return;
            }

            if (component.WorkspaceId == null || component.RepositoryURL == null)
            {
                return;
            }
            GraphicalBaselineCommandHandler handler = new GraphicalBaselineCommandHandler(component);
            ContributedMenuItem resultItem = new ContributedMenuItem();
            // The item reuses the ComponentHistory command, while the header gives it the
            // graphical-baseline label.
            resultItem.Command = SCMUILibraryCommands.ComponentHistory;
            resultItem.Header = SCMUILibraryResources.GRAPHICAL_BASELINE_MENU;
            // The component is passed both to the handler and as the command parameter.
            resultItem.CommandParameter = component;
            resultItem.Icon = SCMImageCollection.GetImage("graphical_baselines.gif");
            resultItem.MenuGroup = MenuGroup.Global;
            resultItem.Relevance = 104;

            // Binding the handler here lets this item's command reach the handler that was built
            // for this component.
            resultItem.CommandBindings.Add(handler.Binding);

            result.Add(resultItem);
        }
    }
}
