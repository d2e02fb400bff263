/*
 * Keeps the filesystem client's sandbox listening in step with the preference for syncing external
 * changes automatically. On construction it subscribes to the SCM event mediator's
 * preference-change event. When that preference changes, it runs enable or disable listening as a
 * blocking operation and shows progress in the status bar. The progress display is finished
 * afterwards.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.handlers
{
    internal class SandboxExternalChangesListenerHandle
    {
        public SandboxExternalChangesListenerHandle()
        {
            // The mediator's event keeps a reference to this instance for as long as the
            // subscription stands.
            ScmEventMediator.DefaultInstance.ScmPreferencesChanged += ScmPreferencesChanged;
        }

        private void ScmPreferencesChanged(object sender, ScmPreferencesEventArgs e)
        {
            // Only the preference to sync external changes (the file watcher) matters; every other
            // preference change is ignored.
            if (e.PreferenceType == ScmPreferenceType.SYNC_EXTERNAL_CHANGES_AUTOMATICALLY)
            {
                // The progress viewer is bound to the dispatcher of whichever thread raises the
                // preference event.
                var progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, ScmUIResources.Sync_External_Changes);
                var opRunner = new OperationRunner<object, object>(progressViewer);

                // Make it modal.
                opRunner.IsBlocking = true;

                // The event's boolean value is the new setting: true enables sandbox listening,
                // false disables it.
                if (e.Value)
                {
                    opRunner.Run(
                          delegate(Object obj, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
                          {
                              filesystem.client.FilesystemClient.DefaultInstance.EnableSandboxListening(monitor);
                              return null;
                          }, null, null);
                }
                else
                {
                    opRunner.Run(
                          delegate(Object obj, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
                          {
                              filesystem.client.FilesystemClient.DefaultInstance.DisableSandboxListening(monitor);
                              return null;
                          }, null, null);
                }

                // This runs after Run returns on either branch and closes the status bar progress.
                progressViewer.Finish(false);
            }
        }
    }
}
