/*
 * Writes timestamped trace lines for the executing assembly, gated by a TraceSwitch named after
 * that assembly and by the shared logger's switch. Errors and exceptions are always written.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        #region Tracing utilities
        static private readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff"; // add timestamp
        static private readonly string switchName;
        static private readonly AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
        static private readonly System.Diagnostics.TraceSwitch swich;

        static internal System.Diagnostics.TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }
        
        static RTCTrace()
        {
            // The switch name is the assembly's simple name plus "TraceLevel", so an assembly
            // named Foo is controlled by a switch called FooTraceLevel.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;

        }

        /// <summary>
        /// Writes without checking either switch; the category prefix carries the current time and
        /// the assembly name.
        /// </summary>
        static internal void Exception(Exception ex)
        {
            string prefix = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            System.Diagnostics.Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace), prefix);
        }

        static internal void Msg(TraceLevel level, string s)
        {
            string prefix = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // A line is written when either switch admits the level, or when the level is Error.
            // For example, with this switch at Warning and the logger's switch at Verbose, an Info
            // message is still written.
            System.Diagnostics.Trace.WriteLineIf((swich.Level >= level || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), s, prefix);
        }
        static internal void Msg(TraceLevel level, object o)
        {
            string prefix = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            System.Diagnostics.Trace.WriteLineIf((swich.Level >= level || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error), o, prefix);
        }

        public static string Timestamp { get; set; }
        #endregion

    }
}
