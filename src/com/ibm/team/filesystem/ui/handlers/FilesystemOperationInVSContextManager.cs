/*
 * Lazily created shared context manager that hands out a new OperationInVSContext for the given
 * control on each call.
 */
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using System.Windows;
using System.Windows.Threading;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class FilesystemOperationInVSContextManager : FilesystemOperationContextManager
    {

        private static object lockInstance = new object();
        private static FilesystemOperationInVSContextManager instance = null;

        public static FilesystemOperationInVSContextManager DefaultInstance
        {
            get
            {
                // Creation happens under the lock, so concurrent first calls still produce only
                // one instance.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new FilesystemOperationInVSContextManager();
                    }
                }

                return instance;
            }
        }

        public override FilesystemOperationContext CreateFilesystemOperationContext(AbstractPendingChangesControl control)
        {
            return new OperationInVSContext(control);
        }
    }
}
