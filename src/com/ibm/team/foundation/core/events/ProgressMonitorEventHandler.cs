using System;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.core.events
{
    /// <summary>
    /// A listener that is handed a progress monitor with its event; raised through
    /// ProgressMonitorEvents.RaiseEvent.
    /// </summary>
    public delegate void ProgressMonitorEventHandler<T>(object sender, T e, IProgressMonitor monitor) where T : EventArgs;
}
