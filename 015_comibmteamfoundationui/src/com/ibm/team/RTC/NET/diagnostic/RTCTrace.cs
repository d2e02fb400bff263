/*
 * Writes trace output for this assembly through System.Diagnostics.Trace, using a millisecond
 * timestamp plus the assembly name as the category of each line. Exception writes unconditionally.
 * Msg filters by comparing the requested level with two switches: this assembly's own TraceSwitch
 * and the shared logger's last known switch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        private static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();

        private static readonly String switchName = assemblyName.Name + "TraceLevel";
        /// <summary>
        /// The switch name is the assembly name followed by "TraceLevel", so a configured switch
        /// with that name sets its initial level.
        /// </summary>
        private static readonly TraceSwitch swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

        public static String Timestamp { get; set; }

        static RTCTrace()
        {
            // Copied once from the shared logger when the type is first used.
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        static internal TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static internal void Exception(Exception ex)
        {
            String s = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace), s);
        }

        static internal void Msg(TraceLevel level, String s)
        {
            String ts = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // TraceLevel runs from Off=0 to Verbose=4. A message is written if either switch is at
            // or above its level, and Error always passes. Example: own switch Warning (2), logger
            // switch Verbose (4), and an Info (3) message is written.
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error,
                s, ts);
        }

        static internal void Msg(TraceLevel level, object o)
        {
            String ts = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error,
                o, ts);
        }

    }
}
