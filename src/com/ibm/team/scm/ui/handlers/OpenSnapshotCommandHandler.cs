/*
 * Opens a snapshot in a read-only tabbed editor, or brings forward an editor already open for it.
 * A new read-only wrapper built from the given one goes to the tab, while the editor key and
 * editor data come from the original wrapper's fields.
 */
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.editors.snapshot;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.scm.ui.handlers
{
    public class OpenSnapshotCommandHandler : CommandHandler
    {
        readonly SnapshotWrapper snapshotWrapper;
        readonly DependencyObject parent;



        public OpenSnapshotCommandHandler(SnapshotWrapper snapshotWrapper, DependencyObject parent)
            : base(parent, com.ibm.team.scm.ui.commands.SCMUILibraryCommands.OpenSnapshot)
        {
            this.snapshotWrapper = snapshotWrapper;
            this.parent = parent;
        }

        protected void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Enablement is delegated to the base class's EvaluateCanExecute.
            args.CanExecute = EvaluateCanExecute(sender, args);
        }

        override public string ActionTitle
        {
            get
            {
                return SCMUIConstants.OPEN_SNAPSHOT_ACTION_NAME;
            }
        }

        override protected string ErrorMessage
        {
            get
            {
                // The failure message names the snapshot from the wrapper given at construction.
                return string.Format(ScmUILibrary_VSResources.OPEN_SNAPSHOT_FAILED_MESSAGE, snapshotWrapper.Name);
            }
        }

        override protected void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            if (snapshotWrapper != null)
            {
                SnapshotWrapper editWrapper = new SnapshotWrapper(snapshotWrapper); 
                editWrapper.ViewHint = WrapperViewContext.ReadOnly;
               
                bool existing;

                // Controllers are keyed by the snapshot's item ID, so a second open of the same
                // snapshot only shows the existing editor and returns.
                RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(parent,
                                                                                                        snapshotWrapper.ItemId,
                                                                                                        out existing,
                                                                                                        SnapshotEditViewControllerFactory.DefaultInstance);

                if (existing)
                {
                    controller.ShowEditor();
                    return;
                }

                // The editor data is filled field by field from the original wrapper: the
                // repository found by its URL, identity, workspace, baselines, dates, comment and
                // creator. Only the tab receives the read-only copy.
                SnapshotEditorData editorData = new SnapshotEditorData(
                                                    TeamRepositoryClient.DefaultInstance.GetTeamRepository(snapshotWrapper.RepositoryURL),
                                                    snapshotWrapper.ItemId,
                                                    snapshotWrapper.Name,
                                                    snapshotWrapper.WorkspaceID,
                                                    snapshotWrapper.BaselineIds,
                                                    snapshotWrapper.CreationDate,
                                                    snapshotWrapper.ModificationDate,
                                                    snapshotWrapper.Comment,
                                                    snapshotWrapper.CreatorItemId,
                                                    snapshotWrapper.WorkspaceWrapper);
                controller.SetEditorData(editorData);
                // The tab gets the snapshot caption and icon, with the read-only wrapper as its
                // content.
                controller.CreateTabbedEditor(ScmUILibrary_VSResources.SNAPSHOT_CAPTION,
                                        SCMImageCollection.GetImageUri("snapshot_obj.gif"),
                                        editWrapper
                                    );
            
            }
        }
    }
}
