/*
 * Five Pending Changes handlers that turn the selected conflict nodes into resolve or move
 * operations. Each passes TargetItems to the base's ArtifactsOf with a handle type and a factory
 * lambda, and returns null when that yields nothing. Where both kinds of conflict apply, the kind
 * checked first wins and the other is ignored for that run. Auto-resolve checks remote conflicts
 * first; resolve-with-proposed checks local conflicts first. Resolve-with-proposed for remote
 * conflicts takes two runs: an evaluation operation, then, from RunCompleted, the actual resolve.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>Resolves the selected conflicts automatically (local conflicts by the local auto-merge).</summary>
    public class AutoResolveHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand AutoResolveCommand = new RoutedCommand("AutoResolve", typeof(AutoResolveHandler));

        public AutoResolveHandler(AbstractPendingChangesControl control)
            : base(control, AutoResolveCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.AutoResolve_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> items = TargetItems(ea);
            List<ConflictArtifact> conflicts = ArtifactsOf<ConflictSyncDTO, ConflictArtifact>(items, (c, h) => new ConflictArtifact(c, h));
            // Remote conflicts take priority. If any are selected, local conflicts in the same
            // selection are not auto-resolved in this run.
            if (conflicts.Count > 0)
            {
                return new AutoResolveOperation(conflicts);
            }
            // Local conflicts are considered only when no remote conflict was found.
            List<LocalConflictArtifact> local = ArtifactsOf<LocalConflictSyncDTO, LocalConflictArtifact>(items, (c, h) => new LocalConflictArtifact(c, h));
            return local.Count == 0 ? null : new AutoResolveLocalConflictsOperation(local);
        }
    }

    /// <summary>Resolves the selected conflicts as merged (the sandbox's content is kept as the result).</summary>
    public class ResolveAsMergedHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand ResolveAsMergedCommand = new RoutedCommand("ResolveAsMerged", typeof(ResolveAsMergedHandler));

        public ResolveAsMergedHandler(AbstractPendingChangesControl control)
            : base(control, ResolveAsMergedCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.ResolveAsMerged_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Only ConflictSyncDTO nodes are used; selected local conflicts do not take part.
            List<ConflictArtifact> conflicts = ArtifactsOf<ConflictSyncDTO, ConflictArtifact>(TargetItems(ea), (c, h) => new ConflictArtifact(c, h));
            return conflicts.Count == 0 ? null : new ResolveAsMergedOperation(conflicts);
        }
    }

    /// <summary>Resolves the selected local conflicts with the sandbox's own version.</summary>
    public class ResolveWithMineHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand ResolveWithMineCommand = new RoutedCommand("ResolveWithMine", typeof(ResolveWithMineHandler));

        public ResolveWithMineHandler(AbstractPendingChangesControl control)
            : base(control, ResolveWithMineCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.ResolveWithMine_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Only local conflicts are used; remote conflicts in the selection are ignored.
            List<LocalConflictArtifact> local = ArtifactsOf<LocalConflictSyncDTO, LocalConflictArtifact>(TargetItems(ea), (c, h) => new LocalConflictArtifact(c, h));
            return local.Count == 0 ? null : new ResolveLocalConflictsWithMineOperation(local);
        }
    }

    /// <summary>
    /// Resolves the selected conflicts with the proposed (incoming) version: local conflicts
    /// directly, conflicts of one workspace in one request.
    /// </summary>
    public class ResolveWithProposedHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand ResolveWithProposedCommand = new RoutedCommand("ResolveWithProposed", typeof(ResolveWithProposedHandler));

        public ResolveWithProposedHandler(AbstractPendingChangesControl control)
            : base(control, ResolveWithProposedCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.ResolveWithProposed_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> items = TargetItems(ea);
            List<LocalConflictArtifact> local = ArtifactsOf<LocalConflictSyncDTO, LocalConflictArtifact>(items, (c, h) => new LocalConflictArtifact(c, h));
            // Local conflicts are checked first here, the reverse of AutoResolveHandler. With any
            // local conflict selected, remote conflicts are left for a later run.
            if (local.Count > 0)
            {
                return new ResolveLocalConflictsWithProposedOperation(local);
            }
            List<ConflictArtifact> conflicts = ArtifactsOf<ConflictSyncDTO, ConflictArtifact>(items, (c, h) => new ConflictArtifact(c, h));
            // Remote conflicts are evaluated first; the resolve itself is started from
            // RunCompleted.
            return conflicts.Count == 0 ? null : new EvaluateResolveWithProposedOperation(conflicts);
        }

        /// <summary>Once the conflicts are evaluated, they are resolved with what the evaluation proposes.</summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, System.Exception error)
        {
            EvaluateResolveWithProposedOperation evaluation = operation as EvaluateResolveWithProposedOperation;
            // The second step runs only after a successful, uncancelled, error-free evaluation
            // that produced conflicts. It passes the evaluation's conflicts and sandbox to a new
            // operation shown with the progress viewer.
            if (evaluation != null && result && !cancelled && error == null && evaluation.Conflicts != null)
            {
                RunOperationWithProgressViewer(new ResolveWithProposedOperation(evaluation.Conflicts, evaluation.Cfa));
                // Returning here skips base completion handling for the evaluation run.
                return;
            }
            // Local resolves, the resolve operation itself, and any failed or cancelled run take
            // the base path.
            base.RunCompleted(operation, result, cancelled, error);
        }
    }

    /// <summary>Moves the selected conflicts of one component to a new change set.</summary>
    public class MoveConflictsHandler : AbstractPendingChangesHandler
    {
        public static readonly RoutedCommand MoveConflictsCommand = new RoutedCommand("MoveConflicts", typeof(MoveConflictsHandler));

        public MoveConflictsHandler(AbstractPendingChangesControl control)
            : base(control, MoveConflictsCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.MoveConflicts_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> items = TargetItems(ea);
            List<ConflictArtifact> conflicts = ArtifactsOf<ConflictSyncDTO, ConflictArtifact>(items, (c, h) => new ConflictArtifact(c, h));
            // One component is required because the operation receives a single workspace and
            // component, both taken from the first conflict.
            if (conflicts.Count == 0 || !TreeItemsUtil.AreUnderOneComponent(items))
            {
                return null;
            }
            ComponentArtifact component = conflicts[0].componentArtifact;
            // The workspace passed is the component's context workspace, not one derived from each
            // conflict.
            return new MoveConflictsOperation(conflicts, component.workspaceArtifact.contextWorkspace, component.component);
        }
    }
}
