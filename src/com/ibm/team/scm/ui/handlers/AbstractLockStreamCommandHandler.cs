/*
 * Base for command handlers that lock a whole stream. It binds the LockStream command and the lock
 * action title. Subclasses get a helper that builds a one-entry lock request for the given stream
 * and sends it through the default filesystem client, checking for cancellation once before
 * anything is sent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.handlers
{
    public abstract class AbstractLockStreamCommandHandler : CommandHandler
    {

        /**
         * Constructor for this commandhandler.
         * 
         * @param UI the treeview to use as the UI for this handler
         */
        protected AbstractLockStreamCommandHandler(TreeView parentUI)
            : base(parentUI,
                          com.ibm.team.scm.ui.commands.SCMUILibraryCommands.LockStream)
        {
        }

        public override string ActionTitle
        {
            get { return SCMUIConstants.LOCK_STREAM_ACTION_NAME; }
        }


        /// <summary>
        /// If the monitor is already canceled, this throws OperationCanceledException before any
        /// request is built, so no lock call reaches the repository.
        /// </summary>
        protected LockResourcesResultDTO LockStream(String streamId, String repositoryURL, IProgressMonitor monitor)
        {
            if (monitor.Canceled)
            {
                throw new OperationCanceledException();
            }

            // The request holds exactly one entry, and the stream id is passed as the workspace
            // item id of that entry.
            ParmsLock[] locks = new ParmsLock[1];
            locks[0] = new ParmsLock();
            locks[0].workspace = new ParmsWorkspace();
            locks[0].workspace.repositoryUrl = repositoryURL;
            locks[0].workspace.workspaceItemId = streamId;

            ParmsLockResources parms = new ParmsLockResources();
            parms.locks = locks;

            // The client's result is handed back unchanged, and the caller must inspect it.
            LockResourcesResultDTO result = FilesystemClient.DefaultInstance.LockResources(parms, monitor);

            return result;
        }

    }
}
