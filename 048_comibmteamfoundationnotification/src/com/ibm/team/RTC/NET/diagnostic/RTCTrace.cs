using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// <para>The RTCTrace formats and appends a date of format yyyy-MM-dd HH:mm:ss in front of each Trace msg. however it
    /// is useless to use this formatting in our plugins : Eclipse Platform is already formating the logging files.
    /// This class is used to print traces with a configurable trace level.
    /// </para>
    /// <para>
    /// This class ensures that a Debug section can used at each file level to trace some code parts. Depending on the
    /// console window, the Debug statments would be too verbose, therefore every tracing statements are recorded in this RTCTrace informing of the
    /// level of the trace (same as the app.config) levels. Therefore the trace level is configured from the debugger preferences.
    /// </para>
    /// <list type="bullet">
    /// <item> Enabled: true / false</item>
    /// <item> Level: off, info, warning, verbose, error</item>
    /// </list>
    /// </summary>
    internal class RTCTrace
    {

        #region attributes

        public static String Timestamp { get; set; }

        private static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// This assembly name is used to retrieved the namespace of the application and a traceswitch 
        /// associated each namespace. the AssemblyTraceLevel provide accessors to the associated TraceSwitch.
        /// </summary>
        static readonly AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
        /// <summary>
        /// Switch name composed of the complete application assembly namespace completed with TraceLevel.
        /// </summary>
        static readonly string switchName = assemblyName.Name + "TraceLevel";

        /// <summary>
        /// Configured through a switch whose name is the assembly name followed by "TraceLevel".
        /// </summary>
        static readonly TraceSwitch swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

        /// <summary>
        /// provides a trace switch associated with each application namespace.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value;  }

        }
        #endregion

        #region constructor

        static RTCTrace()
        {
            // Copied once, when the type is first used.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }
        #endregion

        #region services

        /// <summary>
        /// Trace an exception as an error message level overhiding the tracing level. EndUsers have to be use this trace
        /// to provide "developpers" with "requested" extended tracing information.
        /// </summary>
        /// <param name="ex"></param>
        internal static void Exception(Exception ex)
        {
            // Exceptions are written regardless of the configured trace level.
            string timestampedDate = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;

            Trace.WriteLine(String.Format(
                "Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(),
                ex.Message,
                ex.StackTrace),
                timestampedDate);
        }

        /// <summary>
        /// Formats and trace a message. Regarding the TraceLevel parameter the trace will occur or not.
        /// </summary>
        /// <param name="level">corresponding trace level TraceLevel.Verbose (debug), TraceLevel.Error, TraceLevel.Warning, TraceLevel.Info</param>
        /// <param name="s">the message to be traced as a string </param>
        internal static void Msg(TraceLevel level, string s)
        {
            string timestampedDate = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;

            // Written when either this assembly's switch or the logger's last known switch allows
            // the level; errors are always written. Example: with the switch at Warning, an Info
            // message appears only if the logger switch is at Info or Verbose.
            Trace.WriteLineIf((swich.Level >= level)
                || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level)
                || (level == TraceLevel.Error),
               s, timestampedDate);
        }

        /// <summary>
        /// Formats and trace a message. Regarding the TraceLevel parameter the trace will occur or not.
        /// </summary>
        /// <param name="level">corresponding trace level TraceLevel.Verbose (debug), TraceLevel.Error, TraceLevel.Warning, TraceLevel.Info</param>
        /// <param name="o">the object to writen into the tracing message.</param>
        internal static void Msg(TraceLevel level, object o)
        {
            string timestampedDate = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            
            Trace.WriteLineIf((swich.Level >= level)
                || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level)
                || (level == TraceLevel.Error),
               o, timestampedDate);
        }
        #endregion
    }
}
