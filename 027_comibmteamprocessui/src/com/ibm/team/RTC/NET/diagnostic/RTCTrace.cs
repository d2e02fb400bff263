using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic {
    using System;
    using System.Diagnostics;
    using System.Reflection;

    /// <summary>
    /// Entry point that allows tracing, this class servs as a wrapper for
    /// basic tracing functions.
    /// Messages are written when this assembly's switch or the logger's last
    /// known switch is at the requested level or higher; errors and exceptions
    /// are always written.
    /// </summary>
    internal class RTCTrace {
        static string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        public static string Timestamp { get; set; } 

        /// <summary>
        /// Changes this assembly's switch for every caller in the process.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel { get { return swich.Level; } set { swich.Level = value; } }
        private static readonly string switchName;
        static AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
        /// <summary>
        /// Gets this component's related trace switch.
        /// </summary>
        private static readonly TraceSwitch swich;

        /// <summary>
        /// Static constructor of the RTCTrace.
        /// </summary>
        static RTCTrace() {
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once when the type is first used; later changes on the logger are not seen
            // here.
            Timestamp = Logger.DefaultInstance.Timestamp;  
        }

        /// <summary>
        /// Trace and report an exception object.
        /// </summary>
        /// <param name="ex">The exception to be traced.</param>
        internal static void Exception(Exception ex) {
            // Exceptions are written with no level check, so they always appear.
            string left = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(string.Format(
                "Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(),
                ex.Message,
                ex.StackTrace), left);
        }

        /// <summary>
        /// Trace a string message
        /// </summary>
        /// <param name="level">Trace Level</param>
        /// <param name="s">the string to trace</param>
        internal static void Msg(TraceLevel level, string s) {
            string left = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;

            // Errors always pass; other levels need either this assembly's switch or the logger's
            // last known switch at that level or higher.
            Trace.WriteLineIf((swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), s, left);
        }


        /// <summary>
        /// Same level rule as the string overload, for any object.
        /// </summary>
        internal static void Msg(TraceLevel level, object o) {
            string left = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;

            Trace.WriteLineIf((swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), o, left);
        }
    }
}
