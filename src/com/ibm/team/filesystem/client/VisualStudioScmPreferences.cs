/*
 * Supplies SCM preferences for Visual Studio: sandbox listening follows the setting for syncing
 * external changes automatically, and pinning the history view is always allowed.
 */
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.filesystem.client
{
    public class VisualStudioScmPreferences : IScmPreferences
    {
        public bool ShouldEnableSandboxListening()
        {
            return ScmPreferences.Instance.SyncExternalChangesAutomatically;
        }

        public bool AllowPinningOfHistoryView()
        {
            return true;
        }
    }
}
