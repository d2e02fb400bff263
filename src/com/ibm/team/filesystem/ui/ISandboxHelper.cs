using System.Windows;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// What the host does around a change of sandbox: each Can* asks the user (and may refuse),
    /// each action does the work under the monitor.
    /// </summary>
    public interface ISandboxHelper
    {
        bool CanSwitchSandbox(DependencyObject parent, string currentSandbox, string newSandbox);

        void SwitchSandbox(string sandbox, bool closeAll, IProgressMonitor monitor);

        void SwitchSandboxCompleted(string sandbox);

        bool CanDeleteSandbox(DependencyObject parent, out bool closeAll);

        void DeleteSandbox(bool closeAll, IProgressMonitor monitor);

        bool CanDisconnectSandbox(DependencyObject parent);

        void UnsetSandbox(IProgressMonitor monitor);
    }
}
