/*
 * Provides null-tolerant helpers around IProgressMonitor plus a shared registry that records
 * integers against the topmost monitor of a SubProgressMonitor chain. BeginWork, Done and
 * CheckCancel accept null, so callers need no checks of their own. IncrementParentMonitorCount
 * resolves the root monitor through GetParentMonitor and appends a value to its list; GetTrips
 * reads that list, and Remove drops it. All registry access goes through lockMap, and entries
 * remain until Remove is called.
 */
#region using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

#endregion

namespace com.ibm.team.foundation.core.operationrunner
{
    public static class ProgressMonitorUtil
    {
        public static object lockMap = new object();
        /// <summary>
        /// Keyed by root monitor; each list holds the values passed to IncrementParentMonitorCount,
        /// in call order.
        /// </summary>
        public static Dictionary<object, System.Collections.Generic.List<int>> pmMap = new Dictionary<object, System.Collections.Generic.List<int>>();

        // Monitor Methods
        public static IProgressMonitor BeginWork(IProgressMonitor monitor, string taskName, int steps)
        {
            // A null monitor is replaced so that the returned monitor can always be used directly.
            if (monitor == null)
                monitor = new NullProgressMonitor();

            monitor.BeginWork(taskName, steps);
            return monitor;
        }

        public static void Done(IProgressMonitor monitor)
        {
            if (monitor != null)
                monitor.Done();
        }

        /// <summary>
        /// Check if monitor is cancelled. If so, throw OperationCanceledException.
        /// </summary>
        /// <param name="monitor">Monitor to check, if nul this method does noting</param>
        public static void CheckCancel(IProgressMonitor monitor)
        {
            if (monitor != null && monitor.Canceled)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Given a monitor of type Sub Progress Monitor,return its parent.incase the monitor is not a subprogressmonitor return it.
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static IProgressMonitor GetParentMonitor(IProgressMonitor monitor)
        {
            // Follows ParentMonitor links until reaching a monitor that is not a
            // SubProgressMonitor: for example, Sub(Sub(M)) yields M, and a plain monitor yields
            // itself.
            SubProgressMonitor temp = monitor as SubProgressMonitor;
            IProgressMonitor parentMonitor = (temp != null) ? temp.ParentMonitor : null;
            IProgressMonitor top = monitor;
            while (parentMonitor != null)
            {
                temp = parentMonitor as SubProgressMonitor;
                top = parentMonitor;
                parentMonitor = (temp != null) ? temp.ParentMonitor : null;
            }
            return top;
        }

        public static List<int> GetTrips(IProgressMonitor pm)
        {
            lock (lockMap)
            {
                if (pmMap.ContainsKey(pm))
                {
                    // Returns the stored list itself, not a copy, so later increments show up in
                    // it.
                    return pmMap[pm];
                }
                else return null;
            }
        }

        public static void IncrementParentMonitorCount(IProgressMonitor pm, int param)
        {
            lock (lockMap)
            {
                
                try
                    {
                        if (pm != null)
                        {
                            // Values are grouped under the root monitor, so increments from nested
                            // sub monitors all land in one list.
                            IProgressMonitor topmostPM = GetParentMonitor(pm);
                            if (pmMap.ContainsKey(topmostPM))
                            {
                                //If the key exists,it has to be an topmost parent provided by progressMonitorDialog
                                pmMap[topmostPM].Add(param); //add info about progress
                            }
                            else
                            {
                                List<int> arr = new List<int>();
                                arr.Add(param);
                                pmMap.Add(topmostPM, arr);
                            }
                        }
                   }
                catch(Exception e)
                {
                    // Failures are traced and swallowed so that progress bookkeeping does not
                    // throw to the caller.
                    RTCTrace.Msg(TraceLevel.Warning, "Exception in computing Progress Monitor Hierarchy " + e.ToString());
                }
            }
        }
        internal static void Remove(IProgressMonitor pm)
        {
            lock (lockMap)
            {
                if (pmMap.ContainsKey(pm))
                {
                    pmMap.Remove(pm);
                }
            }

        }
    }
}
