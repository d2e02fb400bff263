/*
 * Writes trace output for the executing assembly through System.Diagnostics.Trace, using a
 * category made of the current local time and the assembly name. A TraceSwitch is created once, in
 * the static constructor, and named after the assembly. Msg writes only when that switch or the
 * shared logger's last known switch allows the level. Error messages are always written. Exception
 * writes every time, with no switch check. Timestamp is copied from the shared logger's default
 * instance when the class is first used.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        public static string Timestamp { get; set; }

        private static readonly string switchName;

        private static readonly AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();

        /// <summary>
        /// Per-assembly switch named "&lt;assembly name&gt;TraceLevel". Its level starts from a
        /// configuration switch entry of that name, if one exists, and defaults to Off.
        /// </summary>
        private static readonly TraceSwitch swich;

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            // The switch is static, so setting this changes filtering for every caller in the
            // process.
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            string outputTraceName = DateTime.Now.ToString(dateFormat) + " " + RTCTrace.assemblyName.Name;
            Trace.WriteLine(
                String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace),
                outputTraceName);
            
        }

        internal static void Msg(TraceLevel level, String s)
        {
            string outputTraceName = DateTime.Now.ToString(dateFormat) + " " + RTCTrace.assemblyName.Name;
            // TraceLevel runs Off=0, Error=1, Warning=2, Info=3, Verbose=4. For example, with this
            // switch at Warning(2), Msg(Info) passes only if the logger's switch is at least 3.
            // Msg(Error) passes even when both switches are Off.
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, s, outputTraceName);
        }
        
        internal static void Msg(TraceLevel level, Object o)
        {
            string outputTraceName = DateTime.Now.ToString(dateFormat) + " " + RTCTrace.assemblyName.Name;
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, o, outputTraceName);
        }
    }
}
