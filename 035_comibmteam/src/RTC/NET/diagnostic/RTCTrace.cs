/*
 * Formats trace lines for one assembly and decides whether they reach the System.Diagnostics Trace
 * listeners, using the assembly's own TraceSwitch alongside the switch kept by
 * Logger.DefaultInstance. Each line gets a category made of a timestamp plus the assembly name, so
 * listeners receive text shaped as date, time, name, a colon and then the message.
 */
using System.Diagnostics;
using System.Reflection;
using System;
using System.Collections;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        public static string Timestamp { get; set; }

        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly string switchName;

        /// <summary>
        /// Code added to manage printing the RTC Trace level 
        /// </summary>
        static readonly AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();

        // code added for tracing
        static readonly TraceSwitch swich;

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        /// <summary>
        /// Static field initializers run before this body, so assemblyName is already set when the
        /// switch name is built; TraceSwitch looks up its configured level under that name.
        /// </summary>
        static RTCTrace()
        {
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly"+assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp; 
        }

        /// <summary>
        /// Written regardless of either switch.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            string category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(), ex.Message, ex.StackTrace), category);
        }

        /// <summary>
        /// Writes when either switch is at or above level, and writes Error in every case: with
        /// both switches at Warning an Info message is dropped, while an Error message is written
        /// even if both switches are Off.
        /// </summary>
        internal static void Msg(TraceLevel level, String s)
        {
            string category= DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;

            Trace.WriteLineIf((swich.Level >= level || 
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || 
                level == TraceLevel.Error),
              s, category);
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            string category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;

            Trace.WriteLineIf((swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                level == TraceLevel.Error),
              o, category);
        }
    }
}
