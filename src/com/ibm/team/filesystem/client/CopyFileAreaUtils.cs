/*
 * Returns the path of a copy file area, taken from the SyncCache when one is cached, and otherwise
 * FileSystemConstants.NO_CFA after a call to the filesystem REST client manager. A lazily created
 * shared instance is guarded by a class-level lock. Progress is reported on a 10-unit monitor,
 * split 2, 6 and 2.
 */
using System;

using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common;

namespace com.ibm.team.filesystem.client
{
    public class CopyFileAreaUtils
    {
        /// <summary>
        /// Creates the single instance inside lockClass, so callers that race on first access all
        /// get the same object.
        /// </summary>
        public static CopyFileAreaUtils DefaultInstance
        {
            get
            {
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new CopyFileAreaUtils();
                    }
                }
                return instance;
            }
        }

        private static readonly string APP_DIR = EnvironmentUtil.GetRelativeApplicationDirectory() + FilesystemClientResources.TemporaryCopyFileAreaCreationUtils_temp_cfa + DateTime.Now.ToString("yyyyMMdd-HHmm");
        private static readonly object lockClass = new object();
        private static readonly object lockInstance = new object();
        private static CopyFileAreaUtils instance = null;

        public string AcquireACopyFileArea(IProgressMonitor monitor) 
        {
            // The 10 units are spent as 2 before the cache lookup, 6 inside the REST client call,
            // and 2 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                FilesystemClientResources.TemporaryCopyFileAreaCreationUtils_operation_acquiring_cfa, 10);
            String toReturn = null;

            try
            {
                monitor.Worked(2);
                toReturn = SyncCache.Instance.GetCopyFileArea();

                // A cached area is returned at once and the REST client call below is skipped; the
                // finally block still reports the last 2 units and marks the monitor done.
                if (toReturn != null)
                {
                    return toReturn;
                }

                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 6));

                return FileSystemConstants.NO_CFA;

            }
            finally
            {
                monitor.Worked(2);
                monitor.Done();
            }
        }

    }
}
