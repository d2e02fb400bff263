/*
 * Offers Lock for any selection of file items. All of them go into one lock operation.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Lock on repository files: the files are locked in their streams.
    /// </summary>
    public class LockResourcesMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<FileItemWrapper> files = OperationMenuCommandHandler.SelectedAll<FileItemWrapper>(selection);
            if (files == null)
            {
                return;
            }
            // The operation is created on click and receives the whole file list.
            result.Add(OperationMenuCommandHandler.CreateMenuItem(selection, ScmUIResources.LOCK_MENU, MenuGroup.OBJECT_MODIFICATION, 30,
                () => new LockResourcesOperation(files)));
        }
    }
}
