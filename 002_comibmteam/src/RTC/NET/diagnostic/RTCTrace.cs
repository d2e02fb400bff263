/*
 * Writes timestamped trace lines for the executing assembly through System.Diagnostics.Trace. Msg
 * filters each message against a per-assembly TraceSwitch and the Logger's last known switch,
 * while Exception writes without any level test. The static constructor builds the switch once,
 * before any of these calls run. Each line's category is the current local time followed by the
 * assembly's short name.
 */
namespace com.ibm.team.RTC.NET.diagnostic
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using com.ibm.team.foundation.core.tracing;
    using System.Reflection;

    class RTCTrace
    {
        /// <summary>
        /// Year down to milliseconds on a 24-hour clock, so entries from the same second stay in
        /// order when sorted as text.
        /// </summary>
        static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";


        static readonly string switchName;
        static readonly AssemblyName assemblyName;
        static readonly TraceSwitch swich;

        static public string Timestamp { get; set; }

        /// <summary>
        /// Reads and writes the level of this assembly's own switch; the Logger switch that Msg
        /// also consults is not affected.
        /// </summary>
        static internal TraceLevel AssemblyTraceLevel
        {
            get
            {
                return RTCTrace.swich.Level;
            }
            set
            {
                RTCTrace.swich.Level = value;
            }
        }

        static RTCTrace()
        {
            RTCTrace.assemblyName = Assembly.GetExecutingAssembly().GetName();
            // For an assembly named Foo the switch is named FooTraceLevel, which lets each
            // assembly's level be configured separately.
            RTCTrace.switchName = RTCTrace.assemblyName.Name + "TraceLevel";
            RTCTrace.swich = new TraceSwitch(RTCTrace.switchName, "The Switch for assemly" + RTCTrace.assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// No level check here, so every exception is written with its type, message and stack
        /// trace.
        /// </summary>
        static internal void Exception(Exception ex)
        {
            string subsystem = DateTime.Now.ToString(RTCTrace.dateFormat) + " " + RTCTrace.assemblyName.Name;
            Trace.WriteLine(System.String.Format("Exception {0} occurred; Message: {1}; " +
                "Stack Trace: {2}", ex.GetType().ToString(), ex.Message,
                ex.StackTrace), subsystem);
        }

        static internal void Msg(TraceLevel level, String s)
        {
            string subsystem = DateTime.Now.ToString(RTCTrace.dateFormat) + " " + RTCTrace.assemblyName.Name;
            // TraceLevel runs from Off=0 to Verbose=4. With this switch at Warning and the Logger
            // switch at Info, an Info message passes through the second test. Error messages pass
            // even when both switches are Off.
            Trace.WriteLineIf((swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) ||
                (level == System.Diagnostics.TraceLevel.Error), s, subsystem);

        }

        /// <summary>
        /// Same filter as the string overload; the object is written through its ToString form.
        /// </summary>
        static internal void Msg(TraceLevel level, object o)
        {
            string subsystem = DateTime.Now.ToString(RTCTrace.dateFormat) + " " + RTCTrace.assemblyName.Name;
            Trace.WriteLineIf((swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) ||
                (level == System.Diagnostics.TraceLevel.Error), o, subsystem);
        }
    }
}
