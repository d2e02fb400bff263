/*
 * Renames the component selected in a tree view. The component is read from the selection once,
 * when the handler is built. CreateOperation reads the selection again to find the repository from
 * the parent node's handle, then prompts for a new name with the current name filled in. It
 * returns a rename operation only for a non-empty answer. PostRun then announces the rename
 * through the shared event mediator and raises the pending changes sync cache event.
 */
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls;
using com.ibm.team.scm.common.events;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.handlers
{
    public class RenameComponentCommandHandler : OperationCommandHandler
    {
        private TreeView           parent;
        /// <summary>
        /// Captured at construction, so later selection changes do not update it; the dialog and
        /// ErrorMessage both use this component.
        /// </summary>
        private ComponentWorkingCopy component;

        public RenameComponentCommandHandler(TreeView parentUI)
            :base(parentUI, SCMUILibraryCommands.RenameComponent)
        {
            parent = parentUI;
            TreeItem selectedItem = (TreeItem)parent.SelectedItem;
            component = selectedItem.Handle as ComponentWorkingCopy;
            OperationContext = new OperationContext();

        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            TreeItem ti = (TreeItem)parent.SelectedItem;
            // The repository is looked up in this order: a workspace parent, a stream, a component
            // folder, and only when the parent is none of these, the selected component's own
            // repository. Otherwise it stays null.
            TreeItem parentItem = ti.Parent;
            ITeamRepository repository = null;
            if (parentItem.Handle is WorkspaceWorkingCopy)
            {
                WorkspaceWorkingCopy wsh = parentItem.Handle as WorkspaceWorkingCopy;
                repository = wsh.Parent;
            } else if (parentItem.Handle is StreamWorkingCopy)
            {
                StreamWorkingCopy wsh = parentItem.Handle as StreamWorkingCopy;
                repository = wsh.Repository;
            }
            else if (parentItem.Handle is ComponentFolderWorkingCopy)
            {
                ComponentFolderWorkingCopy wsh = parentItem.Handle as ComponentFolderWorkingCopy;
                repository = wsh.Repository;
            } 
            else if (ti.Handle is ComponentWorkingCopy)
            {
                ComponentWorkingCopy wscc = ti.Handle as ComponentWorkingCopy;
                repository = wscc.Repository;
            }
            if(null != component)
            {
                string sPromptMessage = SCMUILibraryResources.ENTER_COMPONENT_NAME;
                InputDialog idialog = new InputDialog(parent, SCMUILibraryResources.RENAME_TITLE, sPromptMessage, component.Name);
                WPFUtil.ShowModalDialog(idialog);

                // A null or empty answer yields null, so no operation runs.
                if (!string.IsNullOrEmpty(idialog.Result))
                {
                    return new RenameComponentOperation(repository, component, idialog.Result);
                }
                return null;
            }
            return null;
        }

        public override string ActionTitle
        {
            get
            {
                // Fixed text, not a localized resource.
                return "RenameComponent";
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                string name = string.Empty;
                if (null != component)
                {
                    name = component.Name;
                }
                // An empty name is used when no component was captured.
                return string.Format(SCMUILibraryResources.RENAME_COMPONENT_FAILED_MESSAGE, name);
            }
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            RenameComponentOperation renameOp = operation as RenameComponentOperation;
            // Events are skipped only when the run ended in an exception or cancel and the
            // operation is cancellable; a failed run of a non-cancellable operation still raises
            // them.
            if (!(exceptionOrCancelled && renameOp.IsCancellable))
            {
                // We are done with the rename component operation, we would have changed the component name.
                // We need to send event for this so that the UI can be refreshed.
                ScmEventMediator mediator = ScmEventMediator.DefaultInstance;
                List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();

                components.Add(renameOp.Component);
                // The mediator receives the repository and workspace recorded on the operation,
                // with a one-item component list; the sync cache event follows.
                mediator.OnComponentRenamed(parent, renameOp.Repository, renameOp.Workspace, components);
                com.ibm.team.filesystem.client.PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
            return true;
        }
    }
}
