/*
 * Writes trace lines for the executing assembly through System.Diagnostics.Trace, using a
 * millisecond timestamp plus the assembly's simple name as the category. The static constructor
 * builds one TraceSwitch per assembly, and each Msg call checks that switch and the logger's last
 * known switch before writing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// The class provides trace support for the assembly that includes this file.
    /// </summary>
    class RTCTrace
    {
        static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly String switchName;
        static readonly System.Reflection.AssemblyName assemblyName;
        static readonly System.Diagnostics.TraceSwitch swich;
        /// <summary>
        /// Runs once before first use. For an assembly named Foo, the switch name is FooTraceLevel,
        /// so configuration under that name sets its level.
        /// </summary>
        static RTCTrace()
        {
            assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new System.Diagnostics.TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        public static String Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        /// <summary>
        /// Ignores both switches, so every exception is written, with its type, message and stack
        /// trace on one line.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            String now = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            System.Diagnostics.Trace.WriteLine(
                    String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                                  ex.GetType().ToString(), ex.Message, ex.StackTrace),
                    now);
        }

        internal static void Msg(TraceLevel level, String s)
        {
            String now = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // Writes if either switch is at or above the requested level, or if the level is
            // Error. An Info (3) message under a Warning (2) switch is written only when the
            // logger's switch is Info or Verbose.
            System.Diagnostics.Trace.WriteLineIf((int)swich.Level >= (int)level
                                                 || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level
                                                 || level == TraceLevel.Error,
                                                 s, now);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            String now = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            System.Diagnostics.Trace.WriteLineIf((int)swich.Level >= (int)level
                                                 || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level
                                                 || level == TraceLevel.Error,
                                                 o, now);
        }
    }
}
