/*
 * Adds one menu item when the selection is exactly one change set. Executing it opens that change
 * set's web URI through the current web client UI provider, with the command bound directly here
 * rather than through an operation handler.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Related artifacts of one change set: opens the change set's resource link (the OSLC
    /// resource that carries its links) in the web UI.
    /// </summary>
    public class OslcChangeSetMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<ChangeSetWrapper> changeSets = OperationMenuCommandHandler.SelectedAll<ChangeSetWrapper>(selection);
            // SelectedAll returns null for an empty selection or one holding anything other than
            // change sets, so only a single change set gets the item.
            if (changeSets == null || changeSets.Count != 1)
            {
                return;
            }
            RoutedCommand command = new RoutedCommand();
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = ScmUIResources.OpenRelatedArtifacts;
            item.MenuGroup = MenuGroup.OPEN;
            item.Relevance = 40;
            item.Command = command;
            // The delegate captures the list, so GetWebURI runs when the command executes, not
            // when the menu is built.
            item.CommandBindings.Add(new CommandBinding(command,
                delegate { WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(changeSets[0].GetWebURI()); }));
            result.Add(item);
        }
    }
}
