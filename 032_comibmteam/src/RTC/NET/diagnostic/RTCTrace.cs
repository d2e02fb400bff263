/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, using the executing assembly's
 * name plus the time as the category. The static constructor creates a TraceSwitch named after the
 * assembly and copies the default Logger's Timestamp. Msg writes when this switch or the Logger's
 * last known switch reaches the requested level, and Exception writes without checking either
 * switch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly String switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

     
        static RTCTrace()
        {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            // For an assembly named Foo the switch is named FooTraceLevel.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Logger log = Logger.DefaultInstance;
            Timestamp = log.Timestamp; 
        }

        internal static void Exception(Exception ex)
        {
            string logEntryHeader = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // No switch is checked here, so every exception passed in is written.
            Trace.WriteLine(String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace),logEntryHeader);
        }

        public static string Timestamp
        {
            get;
            set;
        }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level;}
            set { swich.Level = value; }
        }

        internal static void Msg(TraceLevel level, String s)
        {
            string logEntryHeader = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // Example: this switch at Warning, the Logger switch at Verbose, level Info; Verbose
            // >= Info, so the line is written. Error always passes.
            Trace.WriteLineIf(swich.Level >= level || 
                              Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                              level == TraceLevel.Error ,s,logEntryHeader);
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            string logEntryHeader = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level ||
                              Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                              level == TraceLevel.Error, o, logEntryHeader);
        }

    }
}
