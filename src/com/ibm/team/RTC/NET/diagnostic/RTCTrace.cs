/*
 * Writes timestamped trace lines tagged with the executing assembly's name, filtered by a
 * TraceSwitch named after that assembly. The static constructor sets up the name, the switch and
 * the initial Timestamp before any member runs. Msg checks both this switch and the shared
 * logger's last known switch, while Exception writes regardless of level.
 */
namespace com.ibm.team.RTC.NET.diagnostic
{
    using com.ibm.team.foundation.core.tracing;
    using System;
    using System.Diagnostics;
    using System.Reflection;

    internal class RTCTrace
    {
        static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly string switchName;
        static readonly AssemblyName assemblyName;
        #region TraceSwitch
        static readonly TraceSwitch swich;
        #endregion
        static RTCTrace()
        {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            // For an assembly named Foo the switch is named FooTraceLevel, the name under which
            // .NET reads the switch level from configuration.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }
        #region Timestamp
        public static string Timestamp { get; set; }
        #endregion

        #region AssemblyTraceLevel
        /// <summary>
        /// The switch is static, so setting this changes filtering for every later Msg call in the
        /// process.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }
        #endregion
        #region Exception

        /// <summary>
        /// Emit an exception to the trace apparatus. 
        /// </summary>
        /// <remarks>The exception is written regardless of trace level.</remarks>
        /// <param name="ex">the exception to write</param>
        internal static void Exception(Exception ex)
        {
            // The banner goes in as the trace category, so each line carries the time to the
            // millisecond and the assembly name.
            string banner = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(),
                ex.Message,
                ex.StackTrace), banner);
        }
        #endregion

        #region Msg
        internal static void Msg(TraceLevel level, string s)
        {
            string banner = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // TraceLevel runs from Off (0) through Error (1) up to Verbose (4). With this switch
            // at Warning (2) and an Info (3) message, the line is written only if the logger's
            // switch is Info or Verbose. Error messages are written even when both switches are
            // Off.
            Trace.WriteLineIf(
                swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                || level == TraceLevel.Error, s, banner);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string banner = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf(
                swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                || level == TraceLevel.Error, o, banner);
        }
        #endregion
    }
}
