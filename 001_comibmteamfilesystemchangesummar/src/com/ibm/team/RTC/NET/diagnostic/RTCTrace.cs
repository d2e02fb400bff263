/*
 * Writes trace lines for the executing assembly through System.Diagnostics.Trace. Each line is
 * tagged with a millisecond timestamp and the assembly's short name as its category. A
 * per-assembly TraceSwitch is built once in the static constructor. Msg checks that switch
 * together with the default Logger's last known switch, while Exception writes whatever either
 * switch says.
 */
using System;

using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic {
    class RTCTrace {
        static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly string switchName;
        static readonly AssemblyName assemblyName;
        static readonly TraceSwitch swich;

        static RTCTrace() {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            // The switch name is the assembly's short name plus "TraceLevel", so an assembly named
            // Foo uses FooTraceLevel; that is the name a config file uses to set this switch's
            // level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName,
               "The Switch for assemly" + assemblyName.FullName);

            // Copied once when the class first loads, so a later change to the Logger's value is
            // not seen here unless this setter is called.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        internal static void Exception(Exception ex) {
            string dateString = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(
                String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(),
                ex.Message,
                ex.StackTrace),
                dateString);
        }

        internal static void Msg(TraceLevel level,
            string s) {
            string dateString = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // Writes when either switch is at or above the message level (Off < Error < Warning <
            // Info < Verbose), so a switch at Info passes Error, Warning and Info. Error messages
            // are written even when both switches are Off.
            Trace.WriteLineIf(swich.Level >= level
                || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level)
                || (level == TraceLevel.Error),
                s, dateString);
        }

        internal static void Msg(TraceLevel level, Object o) {
            string dateString = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level
                || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level)
                || (level == TraceLevel.Error),
                o, dateString);
        }

    }
}
