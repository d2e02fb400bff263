/*
 * Writes trace lines through System.Diagnostics.Trace, each labelled with the local time and the
 * executing assembly's name, and filtered by a TraceSwitch named after that assembly. The static
 * constructor caches the assembly name and builds the switch before any member runs, so every
 * method can build its label. Msg writes when either this switch or the logger's last known switch
 * is at or above the requested level, and always for Error. Exception writes with no check of
 * either switch.
 */
using System.Diagnostics;
using System.Reflection;
using System;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        /// <summary>
        /// Year-month-day with 24-hour time and milliseconds, so labels sort by time as text.
        /// </summary>
        static string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static string switchName;
        static AssemblyName assemblyName;

        static TraceSwitch swich;

        public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
            assemblyName=Assembly.GetExecutingAssembly().GetName();
            // An assembly named Foo gets the switch name FooTraceLevel, which is the name a
            // configuration switch entry must use to set this level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName );
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            // The label goes in as the category, so Trace prints it ahead of the message.
            string timestamp = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                                          ex.GetType().ToString(), ex.Message, ex.StackTrace), timestamp);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string timestamp = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // With this switch at Verbose, an Info message passes; with both switches Off, only an
            // Error message passes.
            Trace.WriteLineIf((swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error), s, timestamp);
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            string timestamp = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf((swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error), o, timestamp);
        }
    }
}
