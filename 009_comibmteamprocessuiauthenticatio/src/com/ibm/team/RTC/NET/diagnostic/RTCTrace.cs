/*
 * Writes timestamped trace lines tagged with the executing assembly's name through
 * System.Diagnostics.Trace. The static constructor builds a TraceSwitch named after the assembly
 * and copies the shared Logger's timestamp, so both are ready before any method runs. Exception
 * writes unconditionally, while both Msg overloads write only when the requested level passes this
 * assembly's switch, the Logger's last known switch, or is Error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
         #region Private Data Members
        /// <summary>
        /// Renders local time on a 24-hour clock with millisecond precision, used as the first part
        /// of every header.
        /// </summary>
        private static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        
        private static readonly String switchName;
        private static readonly AssemblyName assemblyName;
        #endregion
        #region Public Properties
        public static String Timestamp { get; set; }
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }
        #endregion
        #region Static methods
        static RTCTrace()
        {
            Assembly execAssembly = Assembly.GetExecutingAssembly();
            assemblyName = execAssembly.GetName();
            // For an assembly named Foo the switch is named FooTraceLevel, which is the name its
            // level is looked up under.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so this null is
        /// assigned first and then replaced there, even though the field is declared later.
        /// </summary>
        private static readonly System.Diagnostics.TraceSwitch swich = null;

        internal static void Exception(Exception ex)
        {
            String now = DateTime.Now.ToString(dateFormat);
            String headerString = now + " " + assemblyName.Name;
            String exceptionMessage = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", 
                ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(exceptionMessage, headerString);
        }

        internal static void Msg(TraceLevel level, String s)
        {
            String now = DateTime.Now.ToString(dateFormat);
            String headerString = now + " " + assemblyName.Name;
            // TraceLevel values rise with verbosity, so a message passes when either switch is at
            // or above it: Info (3) is skipped when this switch is Warning (2) and the Logger's is
            // Off (0), but Error (1) is written even with both switches Off.
            Trace.WriteLineIf(((int)swich.Level >= (int)level) || ((int)com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level) || (level == TraceLevel.Error),
                s, headerString);
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            String now = DateTime.Now.ToString(dateFormat);
            String headerString = now + " " + assemblyName.Name;
            Trace.WriteLineIf(((int)swich.Level >= (int)level) || ((int)com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level) || (level == TraceLevel.Error),
                o, headerString);
        }
        #endregion

    }

}
