/*
 * Writes trace output through System.Diagnostics.Trace, tagging each line with a millisecond
 * timestamp and the executing assembly's name as its category. A TraceSwitch named after the
 * assembly is built once in the static constructor; together with the shared Logger's last known
 * switch it filters Msg calls, while Exception writes without consulting either switch.
 */
using System.Diagnostics;
using System.Reflection;
using System;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        /// <summary>
        /// Named after the assembly plus "TraceLevel", e.g. an assembly Foo reads its level from a
        /// configured switch called FooTraceLevel.
        /// </summary>
        private static readonly TraceSwitch swich;

        public static System.String Timestamp
        {
            get;
            set;
        }

        static RTCTrace()
        {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static TraceLevel AssemblyTraceLevel
        {
            get
            {
                return swich.Level;

            }
            set
            {
                swich.Level = value;
            }
        }

        internal static void Exception(Exception ex)
        {
            String source = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace), source);
        }


        internal static void Msg(TraceLevel level, String s)
        {
            String source = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // TraceLevel rises from Error to Verbose, so a message passes when either switch is at
            // or above its level, and Error always passes; e.g. this switch at Warning with an
            // Info message writes only if the Logger's switch is Info or Verbose.
            Trace.WriteLineIf((swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error),
                s,
                source);
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            String source = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf((swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error),
                o,
                source);
        }
    }
}
