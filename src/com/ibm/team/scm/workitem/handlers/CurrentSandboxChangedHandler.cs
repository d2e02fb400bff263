using com.ibm.team.filesystem.common.events;

namespace com.ibm.team.scm.workitem.handlers
{
    /// <summary>
    /// Current work belongs to the sandbox being worked in: when a sandbox is disconnected or
    /// removed, there is no current work item any more, so new change sets are no longer linked to
    /// it.
    /// </summary>
    public class CurrentSandboxChangedHandler
    {
        public CurrentSandboxChangedHandler()
        {
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += OnSandboxGone;
            FilesystemEventMediator.DefaultInstance.SandboxRemoved += OnSandboxGone;
        }

        private void OnSandboxGone(object sender, SandboxEventArgs e)
        {
            CurrentWorkItemManager.DefaultInstance.CurrentWorkItem = null;
        }
    }
}
