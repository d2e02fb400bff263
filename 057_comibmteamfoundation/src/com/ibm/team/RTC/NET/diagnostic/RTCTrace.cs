/*
 * Writes timestamped trace lines through System.Diagnostics.Trace for the executing assembly,
 * using "time assembly-name" as the trace category. A static TraceSwitch named after the assembly
 * plus "TraceLevel" is set up once, and it can be read or changed through AssemblyTraceLevel. Msg
 * writes only when this switch or the shared Logger's last known switch allows the level, and
 * Error messages always pass. Exception writes without any level check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";


        public static string Timestamp { get; set; }
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();

        static RTCTrace()
        {
            // Reading assemblyName here works because static field initializers run before the
            // static constructor body, so the name is already set.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        static readonly TraceSwitch swich;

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

        /// <summary>
        /// Writes the exception type, message and stack trace on one line with no level check.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            string prefix = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;

            Trace.WriteLine(
                    string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                        ex.GetType().ToString(),ex.Message, ex.StackTrace),
                    prefix);
    
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string prefix = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // Each check is an ordinal compare (Off=0, Error=1, Warning=2, Info=3, Verbose=4), so
            // with this switch at Warning an Info message is written only if the Logger switch is
            // at Info or Verbose.
            Trace.WriteLineIf(
                (swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), 
                    //Then
                    s,
                    prefix);
    
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            string prefix = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf(
                (swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), 
                    //Then
                    o,
                    prefix);
    
        }
    }
}
