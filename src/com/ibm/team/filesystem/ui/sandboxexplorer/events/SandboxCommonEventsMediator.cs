using System;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.events
{
    /// <summary>
    /// Events about the sandboxes themselves that the Sandbox Explorer follows: the current sandbox
    /// was removed (its tree is cleared).
    /// </summary>
    public class SandboxCommonEventsMediator
    {
        public static readonly SandboxCommonEventsMediator DefaultInstance = new SandboxCommonEventsMediator();

        public event EventHandler<EventArgs> RemoveCurrentSandbox;

        public void OnRemoveCurrentSandbox(object sender)
        {
            RemoveCurrentSandbox?.Invoke(sender, EventArgs.Empty);
        }
    }
}
