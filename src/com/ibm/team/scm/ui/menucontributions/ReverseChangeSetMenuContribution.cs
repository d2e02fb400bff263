/*
 * Offers Reverse when all selected change sets share one repository. The collected ids go to a
 * single operation for that repository.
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
    /// Reverse on change sets of one repository: the server makes change sets that undo them.
    /// </summary>
    public class ReverseChangeSetMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<ChangeSetWrapper> changeSets = OperationMenuCommandHandler.SelectedAll<ChangeSetWrapper>(selection);
            if (changeSets == null)
            {
                return;
            }
            string[] ids = new string[changeSets.Count];
            for (int i = 0; i < ids.Length; i++)
            {
                // A mixed-repository selection removes the item, because the operation is given
                // only one URL.
                if (changeSets[i].RepositoryURL != changeSets[0].RepositoryURL)
                {
                    return;
                }
                ids[i] = changeSets[i].ChangeSetId;
            }
            // The first change set's URL stands for all of them, and the ids keep the order of the
            // selection.
            result.Add(OperationMenuCommandHandler.CreateMenuItem(selection, ScmUIResources.REVERSE_MENU, MenuGroup.OBJECT_MODIFICATION, 57,
                () => new ReverseChangeSetOperation(changeSets[0].RepositoryURL, ids)));
        }
    }
}
