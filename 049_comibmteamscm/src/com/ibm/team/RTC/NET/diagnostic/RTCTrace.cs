/*
 * Writes timestamped diagnostic lines through System.Diagnostics.Trace for the executing assembly,
 * controlled by a TraceSwitch named after that assembly. Msg writes when either that switch or the
 * shared Logger's last known switch is at or above the requested level, and writes Error messages
 * whatever the levels are. Exception writes without any level check.
 */
namespace com.ibm.team.RTC.NET.diagnostic {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    class RTCTrace {
        static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        public static String Timestamp { get; set; } = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;

        private static readonly String switchName;
        private static readonly System.Reflection.AssemblyName assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
        private static readonly TraceSwitch swich;

        internal static TraceLevel AssemblyTraceLevel {
            get {
                return RTCTrace.swich.Level;
            }
            set {
                RTCTrace.swich.Level = value;
            }
        }

        /// <summary>
        /// Runs after the field initializers, so assemblyName is already set. For an assembly named
        /// Foo the switch name is FooTraceLevel, which is the name TraceSwitch uses to look up its
        /// configured level.
        /// </summary>
        static RTCTrace() {
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
        }
        internal static void Exception(Exception ex) {
            String logLine = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace), logLine);
        }
        internal static void Msg(TraceLevel level, String s) {
            String logLine = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // Example: with the assembly switch at Warning (2), the Logger switch Off (0) and
            // level Info (3), both 2>=3 and 0>=3 are false, so nothing is written. An Error
            // message is written even when both switches are Off.
            Trace.WriteLineIf((int)RTCTrace.swich.Level >= (int)level || (int)com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, s, logLine);
        }
        internal static void Msg(TraceLevel level, Object o) {
            String logLine = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf((int)RTCTrace.swich.Level >= (int)level || (int)com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, o, logLine);
        }
    }
}
