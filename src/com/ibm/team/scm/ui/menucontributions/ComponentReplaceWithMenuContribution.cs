/*
 * Offers Replace With only when exactly one component that belongs to a workspace is selected.
 * When the item is clicked, a wizard runs and its choices are read. If it succeeds, a single-entry
 * workspace update operation is built that replaces the component with the chosen baseline. If the
 * wizard is cancelled, no operation is built.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.replacebaseline;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Replace With on one component of a workspace: the wizard picks a baseline (and whether the
    /// component's hierarchy goes with it), then the component in the workspace is replaced with
    /// that baseline. Cancelling the wizard does nothing.
    /// </summary>
    public class ComponentReplaceWithMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<ComponentWrapper> components = OperationMenuCommandHandler.SelectedAll<ComponentWrapper>(selection);
            // A missing selection, more than one component, or a component with no workspace (for
            // example, one seen only in a stream) leaves the item out of the menu.
            if (components == null || components.Count != 1 || components[0].WorkspaceId == null)
            {
                return;
            }
            ComponentWrapper component = components[0];
            // The delegate runs only when the item is clicked, not when the menu is built.
            result.Add(OperationMenuCommandHandler.CreateMenuItem(selection, ScmUIResources.REPLACE_WITH_MENU, MenuGroup.OBJECT_MODIFICATION, 51,
                delegate
                {
                    ReplaceWithBaselineWizardController wizard = new ReplaceWithBaselineWizardController(selection.ParentView, component, ScmUIResources.REPLACE_WITH_MENU);
                    wizard.Show();
                    // The lines after Show read the wizard's result directly. An unsuccessful
                    // return or no chosen baseline yields null, so no operation runs.
                    if (!wizard.IsSuccessfulReturn || wizard.SelectedBaseline == null)
                    {
                        return null;
                    }
                    ParmsWorkspaceComponentReplaceWithBaseline parms = new ParmsWorkspaceComponentReplaceWithBaseline();
                    // The workspace and the baseline both use the component's repository URL, so
                    // the chosen baseline is expected to come from the same repository.
                    parms.workspace = new ParmsWorkspace { repositoryUrl = component.RepositoryURL, workspaceItemId = component.WorkspaceId };
                    parms.baseline = new ParmsBaseline { repositoryUrl = component.RepositoryURL, baselineItemId = wizard.SelectedBaseline.Baseline.ItemId };
                    // The operation gets a one-element list. The wizard's hierarchy choice decides
                    // whether subcomponents are replaced along with the component.
                    return new WorkspaceUpdateByReplaceComponentOperation(new List<ParmsWorkspaceComponentReplaceWithBaseline> { parms }, wizard.IsHierarchyOperation());
                }));
        }
    }
}
