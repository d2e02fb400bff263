/*
 * Offers Discard when every selected change set is active and all belong to the same workspace.
 * The change set ids are collected, and a discard operation for that workspace is built lazily. It
 * runs in a context that the injected manager makes for the current Pending Changes view.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Discard on active change sets of one workspace: they leave the workspace. The operation runs
    /// in the context the manager makes for the Pending Changes view (which refreshes after it).
    /// </summary>
    public class DiscardChangeSetMenuContribution : MenuContribution
    {
        /// <summary>
        /// Supplied by whoever registers this contribution. It is used on every menu build to make
        /// the operation context.
        /// </summary>
        private readonly FilesystemOperationContextManager contextManager;

        public DiscardChangeSetMenuContribution(FilesystemOperationContextManager contextManager)
        {
            this.contextManager = contextManager;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<ChangeSetWrapper> changeSets = OperationMenuCommandHandler.SelectedAll<ChangeSetWrapper>(selection);
            // Only the first item's workspace is checked for null here. Any later item with a null
            // or different workspace fails the comparison in the loop below.
            if (changeSets == null || changeSets[0].WorkspaceId == null)
            {
                return;
            }
            string[] ids = new string[changeSets.Count];
            for (int i = 0; i < ids.Length; i++)
            {
                // One suspended change set, or one from another workspace, removes the item for
                // the whole selection. For example, two active change sets in W1 plus one in W2
                // give no menu item.
                if (changeSets[i].ContextHint == WrapperContext.SUSPENDED || changeSets[i].WorkspaceId != changeSets[0].WorkspaceId)
                {
                    return;
                }
                ids[i] = changeSets[i].ChangeSetId;
            }
            // The context is made when the menu is built, with the view that exists at that
            // moment. The operation itself is created only on click.
            ContributedMenuItem item = OperationMenuCommandHandler.CreateMenuItem(selection, ScmUIResources.DISCARD_MENU, MenuGroup.OBJECT_MODIFICATION, 58,
                () => new DiscardOperation(changeSets[0].RepositoryURL, changeSets[0].WorkspaceId, ids),
                contextManager.CreateFilesystemOperationContext(PendingChangesView()));
            result.Add(item);
        }

        /// <summary>
        /// Returns null when no Pending Changes view provider is registered. The context manager is
        /// then given a null view.
        /// </summary>
        private static AbstractPendingChangesControl PendingChangesView()
        {
            IPendingChangesViewProvider provider = FilesystemClientUIEnvironment.CurrentPendingChangesViewProvider;
            return provider == null ? null : provider.GetPendingChangesView();
        }
    }
}
