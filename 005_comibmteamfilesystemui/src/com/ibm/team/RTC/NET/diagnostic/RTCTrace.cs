/*
 * Writes diagnostic lines through System.Diagnostics.Trace. Each line's category is the current
 * local time to milliseconds followed by the executing assembly's short name. The static
 * constructor builds one TraceSwitch for the assembly and copies Timestamp from the shared logger
 * before any write can happen. Exception writes every time it is called. Both Msg overloads write
 * only when the level passes this switch or the logger's last known switch, and they always write
 * at Error.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;


namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        public static string Timestamp { get; set; }

        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;


        internal static TraceLevel AssemblyTraceLevel { get { return swich.Level; } set { RTCTrace.swich.Level = value; } }

        static RTCTrace()
        {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            switchName = assemblyName.Name + "TraceLevel";
            // The switch name is the assembly's short name plus "TraceLevel", so a configured
            // switch with that name sets the level read by AssemblyTraceLevel and Msg.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            string timestamp = DateTime.Now.ToString(dateFormat) + " " + RTCTrace.assemblyName.Name;
            Trace.WriteLine(String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                    ex.GetType().ToString(), ex.Message, ex.StackTrace), timestamp);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string timestamp = DateTime.Now.ToString(dateFormat) + " " + RTCTrace.assemblyName.Name;
            // TraceLevel rises from Off through Error, Warning and Info to Verbose. With this
            // switch at Warning and the logger's switch at Off, an Info message is dropped while
            // Warning and Error messages are written.
            Trace.WriteLineIf((RTCTrace.swich.Level >= level) ||
                (foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level)
               || (level == TraceLevel.Error), s, timestamp);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string timestamp = DateTime.Now.ToString(dateFormat) + " " + RTCTrace.assemblyName.Name;
            Trace.WriteLineIf((RTCTrace.swich.Level >= level) ||
                (foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level)
                || (level == TraceLevel.Error), o, timestamp);
        }

    }
}
