/*
 * Writes diagnostic lines through System.Diagnostics.Trace, using a millisecond timestamp followed
 * by the executing assembly's name as the category of each line. The static constructor builds one
 * TraceSwitch per assembly, named from the assembly name plus "TraceLevel". Msg writes only when
 * this switch or the logger's last known switch allows the level, and Error messages are always
 * written. Exception ignores both switches and always writes.
 */
using System;
using System.Diagnostics;
using System.Reflection;

using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        /// <summary>
        /// Built from the assembly's simple name, so an assembly named "X" reads its level from a
        /// switch called "XTraceLevel".
        /// </summary>
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;

        public static string Timestamp { get; set; }

        private static readonly TraceSwitch swich;

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once when the type is initialized, so later changes to the logger's Timestamp
            // are not picked up here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            string dt = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;

            Trace.WriteLine(string.Format(
                "Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(),
                ex.Message,
                ex.StackTrace), dt);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string dt = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
		// TraceLevel rises from Off=0 through Error=1, Warning=2, Info=3 to Verbose=4, so a switch
		// at Warning (2) passes Warning and Error messages but blocks Info (3). Error passes even
		// when both switches are Off.
		bool hProgTrace = (((int)swich.Level >= (int)level) ||
                            ((int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level) || (level == TraceLevel.Error)) ? true : false;
            //For tracing passthrough
            Trace.WriteLineIf(hProgTrace, s, dt);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string dt = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
		bool hProgTrace = (((int)swich.Level >= (int)level) ||
                            ((int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level) || (level == TraceLevel.Error)) ? true : false;
            //For tracing passthrough
            Trace.WriteLineIf(hProgTrace, o, dt);
        }

    }
}
