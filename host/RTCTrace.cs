/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, with the current time and the
 * executing assembly's name as each line's category. The static constructor builds one TraceSwitch
 * named after the assembly plus "TraceLevel". Msg writes only when that switch or the Logger
 * default instance's last known switch reaches the requested level, while Exception writes without
 * checking either.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly string dateFormat;
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        public static string Timestamp { get; set; }

        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            switchName = assemblyName.Name + "TraceLevel";
            // TraceSwitch takes its starting level from an application configuration switch of
            // this name, if one exists.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }


        internal static void Exception(Exception ex)
        {
            string time = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
              ex.GetType().ToString(), ex.Message, ex.StackTrace), time);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string time = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // Error always passes. For example, with swich at Warning and the Logger switch at
            // Info, an Info message is written through the second test, while a Verbose one is
            // dropped.
            if (swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error)
            {
                Trace.WriteLine(s, time);
            }
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            string time = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            if (swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error)
            {
                Trace.WriteLine(o, time);
            }
        }
    }
}
