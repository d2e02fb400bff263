/*
 * Writes timestamped diagnostic lines for this assembly through System.Diagnostics.Trace. Writing
 * is gated by a per-assembly TraceSwitch that the static constructor creates once. Defining TRACE
 * here keeps the Trace calls below compiled in.
 */
#define TRACE
using com.ibm.team.foundation.core.tracing;
using System;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        //Current date format  
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        //Name of switch  
        private static readonly string switchName;

        //Name of assembly  
        private static readonly AssemblyName assemblyName;

        //Trace switch instance  
        private static readonly TraceSwitch swich;

        /// <summary>
        /// Copied from the shared logger once, during type initialization, so later changes on
        /// either side are not mirrored.
        /// </summary>
        public static string Timestamp
        {
            get;
            set;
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

        static RTCTrace()
        {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            // The switch name is the assembly's short name plus "TraceLevel", so an assembly named
            // Foo gets a switch named FooTraceLevel.
            switchName = assemblyName.Name + "TraceLevel";

            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            // Exceptions are written with no level check. The category starts with local time to
            // the millisecond, followed by the assembly name.
            string category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace), category);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // A message is written when this assembly's switch or the logger's last known switch
            // is at or above the requested level, and Error messages are written regardless. For
            // example, with this switch at Warning (2), an Info (3) message passes only if the
            // logger's switch is at Info or Verbose.
            Trace.WriteLineIf((swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || TraceLevel.Error == level, s, category);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf((swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || TraceLevel.Error == level, o, category);
        }
    }
}
