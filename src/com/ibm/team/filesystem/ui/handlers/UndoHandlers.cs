/*
 * Three undo handlers for the Pending Changes view that all follow the same path. Each takes
 * TargetItems(ea), converts the items into artifacts and wraps its operation with InContext,
 * passing the same items. Each returns null when no artifacts result. Undoing local changes
 * collects LocalChangeSyncDTO entries through the generic ArtifactsOf. Undoing checked-in changes
 * and undoing merges both use ChangeArtifactsOf, so the same items give the same artifacts and
 * only the operation differs.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>Undoes the selected local changes (not checked in); in the host's operation context.</summary>
    public class UndoLocalChangesHandler : WorkspaceUpdateByAcceptHandler
    {
        /// <summary>
        /// Each handler declares its own static RoutedCommand, shared by all of its instances and
        /// passed to the base constructor.
        /// </summary>
        public static readonly RoutedCommand UndoLocalChangesCommand = new RoutedCommand("UndoLocalChanges", typeof(UndoLocalChangesHandler));

        public UndoLocalChangesHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager)
            : base(control, UndoLocalChangesCommand, contextManager)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.UndoLocalChanges_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> items = TargetItems(ea);
            // The lambda builds one LocalChangeArtifact per LocalChangeSyncDTO found, passing both
            // lambda arguments to the constructor in order.
            List<LocalChangeArtifact> changes = ArtifactsOf<LocalChangeSyncDTO, LocalChangeArtifact>(items, (c, h) => new LocalChangeArtifact(c, h));
            // An empty result gives null instead of an operation with nothing to undo.
            return changes.Count == 0 ? null : InContext(items, new UndoLocalChangesOperation(changes));
        }
    }

    /// <summary>Undoes the selected checked-in changes (of outgoing change sets); in the host's operation context.</summary>
    public class UndoCheckedInChangesHandler : WorkspaceUpdateByAcceptHandler
    {
        public static readonly RoutedCommand UndoCheckedInChangesCommand = new RoutedCommand("UndoCheckedInChanges", typeof(UndoCheckedInChangesHandler));

        public UndoCheckedInChangesHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager)
            : base(control, UndoCheckedInChangesCommand, contextManager)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.UndoCheckedInChanges_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> items = TargetItems(ea);
            // Uses the same conversion as UndoMergesHandler, so the two commands differ only in
            // the operation they build.
            List<ChangeArtifact> changes = ChangeArtifactsOf(items);
            // Null when the items yield no change artifacts.
            return changes.Count == 0 ? null : InContext(items, new UndoCheckedInChangesOperation(changes));
        }
    }

    /// <summary>Undoes the merges of the selected conflicted changes (back to before the merge); in the host's operation context.</summary>
    public class UndoMergesHandler : WorkspaceUpdateByAcceptHandler
    {
        public static readonly RoutedCommand UndoMergesCommand = new RoutedCommand("UndoMerges", typeof(UndoMergesHandler));

        public UndoMergesHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager)
            : base(control, UndoMergesCommand, contextManager)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.UndoMerges_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> items = TargetItems(ea);
            List<ChangeArtifact> changes = ChangeArtifactsOf(items);
            // Null when nothing converts; otherwise the merge undo is wrapped in the context of
            // the same items.
            return changes.Count == 0 ? null : InContext(items, new UndoMergesOperation(changes));
        }
    }
}
