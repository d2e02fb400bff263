/*
 * Keeps a process-wide registry of held file locks. DefaultInstance hands out one lazily created
 * FileLocking. Lock polls every 50 ms until a FileLock succeeds or the timeout passes, and Unlock
 * closes the lock and forgets it. Paths are keyed in lower case, so paths differing only by case
 * share one entry.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.common.resources;

namespace com.ibm.team.filesystem.common
{
    public class FileLocking
    {
        private static Object lockInstance = new Object();
        private static FileLocking instance;
        private Dictionary<String, FileLock> fileLocks = new Dictionary<string, FileLock>();
        private Object lockMap = new Object();
        private FileLocking()
        {
        }

        public static FileLocking DefaultInstance
        {
            get
            {
                // Creation runs under lockInstance so two threads cannot each build an instance.
                lock(FileLocking.lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new FileLocking();
                    }
                    
                }
                return instance;
            }
        }

        public bool Lock(String path, long timeout, IProgressMonitor monitor)
        {
            int sleepInterval = 50;
            // The whole wait runs while holding lockMap, so other Lock and Unlock calls block
            // until this one ends.
            lock(this.lockMap)
            {
                // Locking a path this instance already holds returns true at once without touching
                // the file.
                if (this.fileLocks.ContainsKey(path.ToLower()))
                    return true;
                // Step count for the progress monitor; for example, a 1000 ms timeout gives 1000 /
                // 50 = 20 steps.
                int steps = (int)timeout / sleepInterval;
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemCommonResources.ACQUIRE_LOCK_FOR_FILE, path), steps);
                    DateTime deadline;
                    // Retries until the deadline passes, and a timeout of zero or less skips the
                    // loop and returns false.
                    for (deadline = DateTime.Now.AddMilliseconds(timeout); DateTime.Now.CompareTo(deadline) < 0; )
                    {
                        FileLock fileLock = new FileLock(path);
                        if (fileLock.acquireLock())
                        {
                            this.fileLocks.Add(path.ToLower(), fileLock);
                            monitor.Done();
                            return true;
                        }
                        monitor.Worked(1);
                        System.Threading.Thread.Sleep(sleepInterval);
                    }
                }
                finally
                {
                    monitor.Done();
                }
                return false;
            }            
        }

        public bool Unlock(String path)
        {lock (lockMap)
            {
                if (!fileLocks.ContainsKey(path.ToLower()))
                { //lock key is not in hashtable == no locks
                    return true;
                }
                // If closing fails, the entry stays in the map so a later Unlock can try again.
                bool released = fileLocks[path.ToLower()].releaseLock();
                if (released)
                {
                    fileLocks.Remove(path.ToLower());
                }
                return released;
            }
        }
    }
}
