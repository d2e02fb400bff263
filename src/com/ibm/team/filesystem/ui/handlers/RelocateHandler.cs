/*
 * Two Pending Changes handlers that build operations from the selected tree items. The
 * AbstractPendingChangesHandler base supplies TargetItems and calls CreateOperation.
 * RelocateHandler gathers change artifacts and targets the component's current outgoing change
 * set. ReplaceWorkspaceHandler collects workspace wrappers and asks for confirmation. A null
 * return from either means nothing runs.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Moves the selected checked-in changes (of one component) into the component's current
    /// outgoing change set; nothing when they already are in it or there is none.
    /// </summary>
    public class RelocateHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand RelocateCommand = new RoutedCommand("Relocate", typeof(RelocateHandler));

        public RelocateHandler(AbstractPendingChangesControl control)
            : base(control, RelocateCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.Relocate_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> items = TargetItems(ea);
            List<ChangeArtifact> changes = ChangeArtifactsOf(items);
            // All items must lie under one component, because the component, and with it the
            // target change set, is taken from the first change alone.
            if (changes.Count == 0 || !TreeItemsUtil.AreUnderOneComponent(items))
            {
                return null;
            }
            ComponentArtifact component = changes[0].changeSetArtifact.componentArtifact;
            ChangeSetSyncDTO target = null;
            // With no outgoing change sets after the basis, target stays null and nothing runs.
            if (component.component.OutgoingChangeSetsAfterBasis != null)
            {
                foreach (ChangeSetSyncDTO changeSet in component.component.OutgoingChangeSetsAfterBasis)
                {
                    // Matches by item id against the component's current outgoing change set. The
                    // loop does not stop at a match, so the last matching entry is kept.
                    if (changeSet != null && changeSet.ChangeSetItemId == component.component.CurrentOutgoingChangeSetItemId)
                    {
                        target = changeSet;
                    }
                }
            }
            // If every change already lies in the target, there is nothing to move. For example,
            // with changes in sets A and B and current set B, A's change differs, so the operation
            // runs and receives all the changes, B's included.
            if (target == null || changes.TrueForAll(c => c.changeSetArtifact.changeSet.ChangeSetItemId == target.ChangeSetItemId))
            {
                return null;
            }
            WorkspaceSyncDTO workspace = component.workspaceArtifact.contextWorkspace;
            // Sandbox, repository URL and workspace id all come from the component's context
            // workspace.
            return new RelocateOperation(component.cfa, workspace.RepositoryUrl, workspace.WorkspaceItemId, changes, target);
        }
    }

    /// <summary>
    /// Replaces the flow targets of the selected workspaces with their contents, after the user
    /// confirms.
    /// </summary>
    public class ReplaceWorkspaceHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand ReplaceWorkspaceCommand = new RoutedCommand("ReplaceWorkspace", typeof(ReplaceWorkspaceHandler));

        public ReplaceWorkspaceHandler(AbstractPendingChangesControl control)
            : base(control, ReplaceWorkspaceCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.ReplaceWorkspace_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<WorkspaceWrapper> workspaces = new List<WorkspaceWrapper>();
            foreach (PCTreeItem item in TargetItems(ea))
            {
                // Items whose wrapper is not a workspace are ignored, so a mixed selection still
                // runs for its workspaces.
                WorkspaceWrapper wrapper = item.Wrapper as WorkspaceWrapper;
                if (wrapper != null)
                {
                    workspaces.Add(wrapper);
                }
            }
            if (workspaces.Count == 0)
            {
                return null;
            }
            // No is the default answer; anything other than Yes returns no operation.
            if (foundation.ui.MessageDialog.YesNo(ParentControl, ActionTitle, FilesystemUIResources.ReplaceWorkspaceQuestion, System.Windows.MessageBoxResult.No) != System.Windows.MessageBoxResult.Yes)
            {
                return null;
            }
            // The component list is empty, so only the workspaces are passed.
            return new WorkspaceUpdateByReplaceInFlowTargetOperation(workspaces, new List<ComponentWrapper>());
        }
    }
}
