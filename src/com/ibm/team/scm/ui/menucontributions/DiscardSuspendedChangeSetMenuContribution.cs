/*
 * Offers Discard for suspended change sets that pass the same check Resume uses: all suspended and
 * all in one workspace of one repository. The whole list is passed to a single operation.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Discard on suspended change sets: they are removed from their workspace's suspended list.
    /// </summary>
    public class DiscardSuspendedChangeSetMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<ChangeSetWrapper> changeSets = OperationMenuCommandHandler.SelectedAll<ChangeSetWrapper>(selection);
            // Uses the same selection rule as Resume, so Resume and this Discard item always
            // appear together.
            if (changeSets == null || !ResumeChangeSetMenuContribution.SuspendedOfOneWorkspace(changeSets))
            {
                return;
            }
            // Relevance 59 places this next to the active-change-set Discard item, which uses 58.
            result.Add(OperationMenuCommandHandler.CreateMenuItem(selection, ScmUIResources.DISCARD_MENU, MenuGroup.OBJECT_MODIFICATION, 59,
                () => new DiscardSuspendedChangeSetOperation(changeSets)));
        }
    }
}
