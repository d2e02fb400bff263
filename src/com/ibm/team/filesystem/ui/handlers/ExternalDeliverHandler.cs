/*
 * Delivers a given list of pending-changes tree items. CreateOperation passes through three gates
 * in order: the list must be non-empty, the user must confirm if any change set lacks a comment,
 * and the inherited pre-deliver check must pass. If any gate fails, it returns null and no
 * operation is built.
 */
using com.ibm.team.foundation.core.operations;
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.client.operations;
using System.Windows.Input;
using System.Windows;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class ExternalDeliverHandler : GenericPCDeliverHandler
    {
        private readonly List<PCTreeItem> treeitems;

        public ExternalDeliverHandler( AbstractPendingChangesControl control, List<PCTreeItem> changeSets )
            : base( control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeliverCommand )
        {
            treeitems = changeSets;
        }

        protected override AbstractOperation CreateOperation( object sender, ExecutedRoutedEventArgs ea )
        {
            if ( treeitems == null || treeitems.Count == 0 )
            {
                return null;
            }

            if ( TreeItemsUtil.AreThereChangeSetsWithNoComment( treeitems ) && ! this.ConfirmChangeSetWithNoComment() )
            {
                return null;
            }

            // display check conflicts and check Unresolved Patterns must be overriden
            if ( ! this.RunPreDeliverCheck( sender, ea, treeitems ) )
            {
                return null;
            }

            // Only CHANGESET items are delivered; items of any other type in the list are skipped.
            List<ChangeSetArtifact> cs = new List<ChangeSetArtifact>();
            foreach ( PCTreeItem item in treeitems )
            {
                if ( item.Type == PCTreeItemType.CHANGESET )
                {
                    cs.Add( item.ToArtifact() as ChangeSetArtifact );
                }
            }

            // Empty workspace, component and baseline lists make this a deliver of change sets
            // only.
            return new DeliverOperation( new List<WorkspaceArtifact>( 0 ), new List<ComponentArtifact>( 0 ), 
                                         new List<BaselineArtifact>( 0 ), cs );
        }
    }
}
