/*
 * Six Pending Changes handlers, each binding its own static routed command to the control. Each
 * turns TargetItems(ea) into an operation, or returns null when nothing qualifies. The handlers
 * differ in how they filter. Complete keeps only outgoing change sets, and set-current needs
 * exactly one outgoing change set. New change set and new baseline act on components, and new
 * baseline also asks for a name. Remove patches and merge patch act on nodes whose handle is a
 * ChangeSetSyncDTO: remove uses one sandbox for all of them, while merge pairs each patch with its
 * own sandbox.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>Completes the selected outgoing change sets (no more changes go into them).</summary>
    public class CompleteChangeSetHandler : AbstractPendingChangesHandler
    {
        /// <summary>
        /// Each handler owns its command as a static field, so every instance of that handler
        /// shares it.
        /// </summary>
        public static readonly RoutedCommand CompleteChangeSetCommand = new RoutedCommand("CompleteChangeSet", typeof(CompleteChangeSetHandler));

        public CompleteChangeSetHandler(AbstractPendingChangesControl control)
            : base(control, CompleteChangeSetCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.CompleteChangeSet_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Change sets that are not outgoing are dropped without notice. If none remain, no
            // operation is created.
            List<ChangeSetArtifact> changeSets = ToChangeSetArtifacts(TargetItems(ea)).FindAll(a => a.artifactStatus == ArtifactStatus.Outgoing);
            return changeSets.Count == 0 ? null : new CompleteOperation(changeSets);
        }
    }

    /// <summary>Makes the selected outgoing change set the current one of its component (new check-ins go into it).</summary>
    public class SetCurrentChangeSetHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand SetCurrentChangeSetCommand = new RoutedCommand("SetCurrentChangeSet", typeof(SetCurrentChangeSetHandler));

        public SetCurrentChangeSetHandler(AbstractPendingChangesControl control)
            : base(control, SetCurrentChangeSetCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.SetCurrentChangeSet_Menu; }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // This check only asks for a single selected node of any kind, and CreateOperation
            // applies the stricter test.
            return PCControl != null && PCControl.GetSelectedItems().Count == 1;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<ChangeSetArtifact> changeSets = ToChangeSetArtifacts(TargetItems(ea));
            // The result is null unless the targets map to exactly one change set artifact and
            // that artifact is outgoing.
            return changeSets.Count != 1 || changeSets[0].artifactStatus != ArtifactStatus.Outgoing ? null : new SetCurrentChangeSetOperation(changeSets[0]);
        }
    }

    /// <summary>Creates a new (current) change set in each selected component (each component of a selected workspace).</summary>
    public class NewChangeSetHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand NewChangeSetCommand = new RoutedCommand("NewChangeSet", typeof(NewChangeSetHandler));

        public NewChangeSetHandler(AbstractPendingChangesControl control)
            : base(control, NewChangeSetCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.NewChangeSet_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // No operation is created when the targets yield no component.
            List<ComponentArtifact> components = ComponentArtifactsOf(TargetItems(ea));
            return components.Count == 0 ? null : new CreateChangeSetOperation(components);
        }
    }

    /// <summary>Creates a baseline of each selected component (each component of a selected workspace) under the name the user enters.</summary>
    public class NewBaselineHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand NewBaselineCommand = new RoutedCommand("NewBaseline", typeof(NewBaselineHandler));

        public NewBaselineHandler(AbstractPendingChangesControl control)
            : base(control, NewBaselineCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.NewBaseline_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<ComponentArtifact> components = ComponentArtifactsOf(TargetItems(ea));
            if (components.Count == 0)
            {
                return null;
            }
            InputDialog dialog = new InputDialog(ParentControl, ActionTitle, FilesystemUIResources.NewBaselineNamePrompt, string.Empty);
            // Anything other than true, whether a cancel or a closed dialog, aborts, and so does
            // an empty name, so a baseline never gets an empty name.
            if (WPFUtil.ShowModalDialog(dialog) != true || string.IsNullOrEmpty(dialog.Result))
            {
                return null;
            }
            // The same name is used for every selected component. The third argument is passed as
            // null.
            return new CreateBaselineOperation(components, dialog.Result, null);
        }
    }

    /// <summary>Removes the selected pending patches (ports not merged yet) from the sandbox's workspace.</summary>
    public class RemovePendingPatchesHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand RemovePendingPatchesCommand = new RoutedCommand("RemovePendingPatches", typeof(RemovePendingPatchesHandler));

        public RemovePendingPatchesHandler(AbstractPendingChangesControl control)
            : base(control, RemovePendingPatchesCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.RemovePendingPatches_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> items = TargetItems(ea);
            List<ChangeSetSyncDTO> patches = new List<ChangeSetSyncDTO>();
            foreach (PCTreeItem item in items)
            {
                // Only nodes whose handle is itself a ChangeSetSyncDTO count as patches, and other
                // target nodes are ignored.
                ChangeSetSyncDTO patch = item.Handle as ChangeSetSyncDTO;
                if (patch != null)
                {
                    patches.Add(patch);
                }
            }
            // The operation runs only when HaveOneSandbox accepts the targets. The sandbox is
            // taken from the first target item, which need not be one of the patch nodes.
            return patches.Count == 0 || !HaveOneSandbox(items) ? null : new RemovePatchOperation(items[0].GetSandbox(), patches);
        }
    }

    /// <summary>Merges the selected pending patches into the sandbox's workspace.</summary>
    public class MergePatchHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand MergePatchCommand = new RoutedCommand("MergePatch", typeof(MergePatchHandler));

        public MergePatchHandler(AbstractPendingChangesControl control)
            : base(control, MergePatchCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.MergePatch_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PatchArtifact> patches = new List<PatchArtifact>();
            foreach (PCTreeItem item in TargetItems(ea))
            {
                ChangeSetSyncDTO patch = item.Handle as ChangeSetSyncDTO;
                // Each patch is paired with its own node's sandbox, so patches from several
                // sandboxes can be merged in one operation. A node with no sandbox is skipped.
                string cfa = item.GetSandbox();
                if (patch != null && cfa != null)
                {
                    patches.Add(new PatchArtifact(cfa, patch));
                }
            }
            return patches.Count == 0 ? null : new MergePatchOperation(patches);
        }
    }
}
