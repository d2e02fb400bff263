/*
 * Holds an exclusive handle on one file path and uses it as a lock across processes. acquireLock
 * opens the file with FileShare.None, so any other open of it fails, and releaseLock closes it.
 * Both methods report failure by tracing a warning and returning false, never by throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.common.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.common
{
    class FileLock
    {
        private String path;
        private FileStream file;
        internal FileLock(String path)
        {
            this.path = path;
        }

        internal bool acquireLock()
        {
            try { 
                // OpenOrCreate creates the file if it is absent, and FileShare.None makes a second
                // open of it, in this or another process, throw, which this method returns as
                // false.
                file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
                RTCTrace.Msg(TraceLevel.Info, String.Format("Locked file {0}", path));
                return true;
            }
            catch(Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Could not lock file {0}, {1}",path, e));
                return false;
            }
        }

        internal bool releaseLock()
        {
            try
            {
                // Close is called on whatever handle acquireLock left; any exception here,
                // including a null handle, is caught and returned as false.
                file.Close();
                RTCTrace.Msg(TraceLevel.Info, String.Format("Unlocked file {0}", path));
                return true;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Could not unlock file {0}, {1}", path,e));
                return false;
            }
        }
    }
}
