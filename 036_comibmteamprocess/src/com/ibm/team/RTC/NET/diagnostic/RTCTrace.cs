namespace com.ibm.team.RTC.NET.diagnostic
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using com.ibm.team.foundation.core.tracing;

#region Class - RTCTrace
    /// <summary>
    /// Wrap the .NET Trace methods in a static class
    /// </summary>
    internal class RTCTrace
    {
        #region Static Vars
        /// <summary>
        /// Holds the dateformat used in tracing.
        /// </summary>
        private static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Holds the Switch Name.
        /// </summary>
        private static readonly String switchName;

        /// <summary>
        /// Holds the Traceswitch
        /// </summary>
        private static readonly TraceSwitch swich;

        /// <summary>
        /// Gets or sets current timestamp.
        /// </summary>
        public static string Timestamp { get; set; }

        /// <summary>
        /// Holds the assembly name.
        /// </summary>
        private static readonly AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
        #endregion

        #region EntryPoint
        /// <summary>
        /// returns the real Tracelevel for the entire project.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            // The switch is created once in the static constructor, so changing this level affects
            // every later Msg call in the assembly.
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
            // The switch name is the assembly name plus "TraceLevel", so the level can be set in
            // the application's configuration under that name.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Timestamp is copied from the Logger once, when the type is first used, and does not
            // follow later changes to the Logger.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }
        #endregion

        #region EntryPoints
        /// <summary>
        /// Writes to the Trace. 
        /// </summary>
        /// <param name="ex">The exception.</param>
        [Conditional("TRACE")]
        internal static void Exception(System.Exception ex)
        {
            string header = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name + "";
            // This writes whenever tracing is compiled in, whatever the switch level, with the
            // exception type, message and stack trace on one line.
            Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(), ex.Message, ex.StackTrace), header);
            // do not log in TeamPlatformLogger so that the exception gets logged only once.
        }

        /// <summary>
        /// Writes to the Trace if the specified level is higher than the configured tracelevel.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="s">The s.</param>
        [Conditional("TRACE")]
        internal static void Msg(TraceLevel level, string s)
        {
            string header = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name + "";
            // A message is written if either this assembly's switch or the Logger's last known
            // switch allows its level, and Error messages are always written.
            Trace.WriteLineIf(swich.Level >= level ||
                    Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                    level == TraceLevel.Error, s, header);
        }

        /// <summary>
        /// Writes to the Trace if the specified level is higher than the configured tracelevel.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="o">The o.</param>
        [Conditional("TRACE")]
        internal static void Msg(TraceLevel level, object o)
        {
            // This uses the same level rule as the string overload; the object is passed to Trace
            // as it is, and Trace turns it into text.
            string header = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name + "";
            Trace.WriteLineIf(swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                level == TraceLevel.Error, o, header);
        }
        #endregion
    }
    #endregion
}
