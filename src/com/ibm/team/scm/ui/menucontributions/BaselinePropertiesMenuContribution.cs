/*
 * Builds the context-menu entry for baseline properties. For a selected baseline it creates a
 * properties handler and returns one menu item in the actions group. The item's command, header,
 * icon and binding come from shared command, resource and image collections.
 */
using System;
using System.Windows.Controls;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    public class BaselinePropertiesMenuContribution : MenuContribution
    {
        /// <summary>
        /// Offers the entry only when the element is a BaselineWrapper, and returns null otherwise.
        /// </summary>
        public override ContributedMenuItem CreateMenuItem(Object element)
        {
            BaselineWrapper wrapper = element as BaselineWrapper;

            if (wrapper == null)
            {
                return null;
            }

            BaselinePropertiesHandler handler = new BaselinePropertiesHandler(wrapper);

            ContributedMenuItem result = new ContributedMenuItem();
            result.Command = SCMUILibraryCommands.BaselineProperties;
            result.Header = SCMUILibraryResources.BaselineProperties_Menu;
            result.Icon = SCMImageCollection.GetImage("baseline_obj.gif");
            // Each call creates a new handler for this wrapper, and its binding is added to this
            // item only.
            result.CommandBindings.Add(handler.Binding);

            result.MenuGroup = MenuGroup.ACTIONS;
            return result;        
        }
    }
}
