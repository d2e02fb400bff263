using com.ibm.team.foundation.core.tracing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Helper class for .NET API tracing. Each assembly uses its own trace switch,
    /// named after the assembly followed by "TraceLevel".
    /// </summary>
    internal class RTCTrace
    {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        /// <summary>
        ///  The timestamp format that should be used when formatting/parsing.
        /// </summary>
        public static string Timestamp
        {
            get; set;
        }

        /// <summary>
        /// The switch name comes from the assembly name, e.g. an assembly "Foo" reads the switch
        /// "FooTraceLevel" from configuration.
        /// </summary>
        static RTCTrace()
        {
            assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Timestamp is copied from the logger once, at type initialisation. Later changes to
            // the logger do not reach it.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Writes exception trace.
        /// </summary>
        /// <param name="ex">The exception</param>
        internal static void Exception(Exception ex)
        {
            // Exceptions are written unconditionally, with no switch check.
            string metamsg = System.DateTime.Now.ToString(dateFormat) + " " + (assemblyName.Name);
            Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace), metamsg);
        }

        /// <summary>
        /// Writes string message if the assembly's switch, the logger's switch
        /// or an error level allows it.
        /// </summary>
        /// <param name="level">User defined the severity level of agent trace. There are 5 levels</param>
        /// <param name="s">The string message</param>
        internal static void Msg(TraceLevel level, string s)
        {
            string metamsg = System.DateTime.Now.ToString(dateFormat) + " " + (assemblyName.Name);
            // A message is written when either switch allows its level. Errors are always written,
            // whatever the switch settings.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, metamsg);
        }

        /// <summary>
        /// Writes an object if the assembly's switch, the logger's switch
        /// or an error level allows it.
        /// </summary>
        /// <param name="level">User defined the severity level of agent trace. There are 5 levels</param>
        /// <param name="o">The object to be written</param>
        internal static void Msg(TraceLevel level, object o)
        {
            string metamsg = System.DateTime.Now.ToString(dateFormat) + " " + (assemblyName.Name);
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, metamsg);
        }

        /// <summary>
        /// Gets or sets the level of this assembly's trace switch.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            set
            {
                swich.Level = value;
            }
            get
            {
                return swich.Level;
            }
        }
    }
}
