/*
 * TRACE is defined here so the Trace calls below, which the compiler drops unless TRACE is
 * defined, are always compiled into this file. RTCTrace writes timestamped trace lines through
 * System.Diagnostics.Trace. Its static constructor builds a TraceSwitch named after the executing
 * assembly, for example "FooTraceLevel" for an assembly named Foo. Msg checks that switch and
 * Logger.DefaultInstance's switch before writing.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        private static readonly string dateFormat;
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        /// <summary>
        /// The level can come from the application config under switchName, and AssemblyTraceLevel
        /// can change it at run time.
        /// </summary>
        private static readonly TraceSwitch traceSwitch;

        public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return traceSwitch.Level; }
            set { traceSwitch.Level = value; }
        }

        static RTCTrace()
        {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            switchName = assemblyName.Name + "TraceLevel";
            traceSwitch = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        } // end static ctor

        /// <summary>
        /// Writes the exception's type, message and stack trace without checking any switch, so it
        /// is not filtered by level.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            string category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                                          ex.GetType().ToString(), ex.Message, ex.StackTrace), category);
        } // end Exception

        internal static void Msg(TraceLevel level, string s)
        {
            string category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // Writes if either switch is at or above the requested level, and always for Error.
            // For example, with this switch at Warning (2) and the Logger switch at Info (3), an
            // Info (3) message is written and a Verbose (4) one is not.
            bool shouldWrite = traceSwitch.Level >= level ||
                               Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                               level == TraceLevel.Error;
            Trace.WriteLineIf(shouldWrite, s, category);
        } // end Msg(string)

        /// <summary>
        /// Applies the same filter as the string overload but passes the object to Trace, which
        /// formats it.
        /// </summary>
        internal static void Msg(TraceLevel level, object o)
        {
            string category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            bool shouldWrite = traceSwitch.Level >= level ||
                               Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                               level == TraceLevel.Error;
            Trace.WriteLineIf(shouldWrite, o, category);
        } // end Msg(object)

    } // end class RTCTrace
} // end ns com.ibm.team.RTC.NET.diagnostic
