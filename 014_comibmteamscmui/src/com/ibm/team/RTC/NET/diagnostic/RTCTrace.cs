/*
 * Static helper that writes timestamped trace lines through System.Diagnostics.Trace, using the
 * category "<timestamp> <assembly name>". The static constructor runs before any member is used:
 * it reads the executing assembly's name, creates a TraceSwitch named from it, and copies
 * Logger.DefaultInstance.Timestamp once. Msg writes only when the level passes either this switch
 * or the logger's last known switch. Exception writes without checking any switch.
 */
using System;
using System.Diagnostics;
using System.Reflection;

using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName ;
        private static readonly TraceSwitch swich;

		// Timestamp comes from the RTC Logger.DefaultInstance
		public static string Timestamp { get; set; }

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
            assemblyName = Assembly.GetExecutingAssembly().GetName(false);
            // For an assembly named Foo, the switch name is FooTraceLevel, so a configured trace
            // switch with that name sets its starting level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

			Timestamp = Logger.DefaultInstance.Timestamp;

        }

        internal static void Exception(Exception ex)
        {
            string ts1 = DateTime.Now.ToString(dateFormat);
            string cat = ts1 + " " + assemblyName.Name;
            string s = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(s, cat);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string ts1 = DateTime.Now.ToString(dateFormat);
            string cat = ts1 + " " + assemblyName.Name;

            // TraceLevel runs Off=0, Error=1, Warning=2, Info=3, Verbose=4. An Info message is
            // written if either switch is at Info or Verbose. An Error message is written even
            // when both switches are Off.
            Trace.WriteLineIf((swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error), s, cat);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string ts1 = DateTime.Now.ToString(dateFormat);
            string cat = ts1 + " " + assemblyName.Name;

            // Uses the same filter as the string overload, but passes the object to Trace to be
            // written.
            Trace.WriteLineIf((swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error), o, cat);              
        }
    }
}
