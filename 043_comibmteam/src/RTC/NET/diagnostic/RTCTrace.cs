using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;
using System.Resources;
using com.ibm.team.scm.client.resources;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        public static string Timestamp { get; set; }

        private static readonly AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
        private static readonly string switchName = RTCTrace.assemblyName.Name + "TraceLevel";
        /// <summary>
        /// The switch name is the assembly name plus "TraceLevel", so configuration can set this
        /// assembly's level apart from others.
        /// </summary>
        private static readonly TraceSwitch swich = new TraceSwitch( switchName, "The Switch for assemly" + assemblyName.FullName );

        /// <summary>
        /// This will get/set the trace level for the assembly.
        /// </summary>
        internal static System.Diagnostics.TraceLevel AssemblyTraceLevel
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

        /// <summary>
        /// Copies the shared logger's timestamp once, when the class is first used.
        /// </summary>
        static RTCTrace()
        {
            RTCTrace.Timestamp = Logger.DefaultInstance.Timestamp;
        }


        internal static void Exception( Exception ex )
        {
            // The category passed to the listener is the millisecond local time followed by the
            // assembly name.
            String timestamp = DateTime.Now.ToString( RTCTrace.dateFormat ) + " " + RTCTrace.assemblyName.Name;

            // Exceptions are written unconditionally, ignoring both switch levels.
            Trace.WriteLine( string.Format( "Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace ), timestamp );
        }

        /// <summary>
        /// This method takes the TraceLevel enum with the message. Use this for messages that should be recorded in the RTC log, depending on the level specified.
        /// </summary>
        /// <param name="level">The trace level for the message.</param>
        /// <param name="s">The message to be logged.</param>
        internal static void Msg( TraceLevel level, String s )
        {
            // Use the Error level to print to the RTC log.
            String timestamp = DateTime.Now.ToString( RTCTrace.dateFormat ) + " " + RTCTrace.assemblyName.Name;

            // A message is written when either this assembly's switch or the shared logger's last
            // switch reaches its level; Error is always written, even with both switches Off.
            Trace.WriteLineIf( swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == System.Diagnostics.TraceLevel.Error, s, timestamp );

        }

        internal static void Msg( TraceLevel level, object o )
        {
            // Use the Error level to print to the RTC log.
            String timestamp = DateTime.Now.ToString( RTCTrace.dateFormat ) + " " + RTCTrace.assemblyName.Name;

            Trace.WriteLineIf( swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == System.Diagnostics.TraceLevel.Error, o, timestamp );

        }


    }
}
