/*
 * Writes trace lines for the executing assembly, each tagged with the current time and the
 * assembly's name. The static constructor builds a TraceSwitch named after the assembly and copies
 * the logger's timestamp into Timestamp. Msg writes only when the message level is within this
 * assembly's switch or the logger's last known switch, and Error messages are always written.
 * Exception writes without any level check.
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
        
        public static string Timestamp { get; set; }
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        static RTCTrace ()
        {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            switchName = assemblyName.Name + "TraceLevel";
            // For an assembly named Foo the switch is named FooTraceLevel, and TraceSwitch reads
            // its level from the application configuration under that name.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            RTCTrace.Timestamp = Logger.DefaultInstance.Timestamp;
        }
        
        internal static TraceLevel AssemblyTraceLevel        
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        internal static void Exception(System.Exception ex)
        {
            string timestamp = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine (string.Format ("Exception {0} occurred; Message: {1}; Stack Trace: {2}",ex.GetType().ToString(), ex.Message, ex.StackTrace), timestamp);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string timestamp = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // With Off=0, Error=1, Warning=2, Info=3 and Verbose=4, a Warning message (2) passes
            // when either switch is at Info (3), and Error passes even when both switches are Off.
            // The timestamp goes in as the category, so listeners write it before the text.
            Trace.WriteLineIf(
                        (int)AssemblyTraceLevel >= (int) level
                            || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level ||
                            level == TraceLevel.Error, s, timestamp);
        }
        /// <summary>
        /// Same level rule as the string overload, and Trace writes the object's ToString text.
        /// </summary>
        internal static void Msg(TraceLevel level, object o)
        {
            string timestamp = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf(
                        (int)AssemblyTraceLevel >= (int) level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level ||
                            level == TraceLevel.Error, o, timestamp);
        }
    }
}
