/*
 * Base for command handlers that release the lock on a stream. The request is built the same way
 * as for locking: one entry for the stream, preceded by a cancellation check. It also sets a
 * lock-dilemma policy that decides what happens when the lock belongs to someone else. A separate
 * OK/Cancel prompt helper, parented to the handler's control, lets subclasses ask the user before
 * acting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.handlers
{
    public abstract class AbstractUnlockStreamCommandHandler : CommandHandler
    {

        /**
         * Constructor for this commandhandler.
         * 
         * @param UI the treeview to use as the UI for this handler
         */
        public AbstractUnlockStreamCommandHandler(TreeView parentUI)
            : base(parentUI,
                          com.ibm.team.scm.ui.commands.SCMUILibraryCommands.UnlockStream)
        {
        }

        public override string ActionTitle
        {
            get { return SCMUIConstants.UNLOCK_STREAM_ACTION_NAME; }
        }

        /// <summary>
        /// A monitor that is already canceled makes this throw OperationCanceledException, so
        /// nothing is sent to the client.
        /// </summary>
        protected UnlockResourcesResultDTO UnlockStream(String streamId, String repositoryURL, Boolean unlockLockOfOther, IProgressMonitor monitor)
        {
            if (monitor.Canceled)
            {
                throw new OperationCanceledException();
            }

            ParmsUnlock[] unlocks = new ParmsUnlock[1];
            unlocks[0] = new ParmsUnlock();
            unlocks[0].workspace = new ParmsWorkspace();
            unlocks[0].workspace.repositoryUrl = repositoryURL;
            unlocks[0].workspace.workspaceItemId = streamId;

            ParmsUnlockResources parms = new ParmsUnlockResources();
            // The unlock entries go into the field named locks, the same field name used by the
            // lock request.
            parms.locks = unlocks;
            parms.lockDilemmaHandler = new ParmsLockDilemmaHandler();
            // The flag maps to one of two policy strings: true gives "continue" and false gives
            // "cancel". This is the only place unlockLockOfOther is used.
            parms.lockDilemmaHandler.currentUserDoesntOwnLock = unlockLockOfOther ? "continue" : "cancel";

            // The first argument is passed as null, and the result is returned without inspection.
            UnlockResourcesResultDTO result = FilesystemClient.DefaultInstance.UnlockResources(null, parms, monitor);

            return result;
        }
        /// <summary>
        /// This returns true only when the dialog result is OK. Any other result, such as Cancel,
        /// returns false.
        /// </summary>
        protected bool PromptOkCancel(String title, String message)
        {
            MessageBoxResult result = MessageDialog.OkCancel(base.ParentControl,
                                                          title,
                                                          message,
                                                          MessageBoxResult.OK);

            if (result == MessageBoxResult.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
