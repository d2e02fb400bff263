using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Writes through System.Diagnostics.Trace with a timestamp and assembly-name category. Output
    /// goes only to the listeners configured for the process.
    /// </summary>
    internal class RTCTrace
    {
        ///<summary>
        /// The number of milliseconds since the start of the RTC connection (log file),
        /// needed for correlating with other pluggins on this same RTC connection.
        /// </summary>
        public static String Timestamp { get; set; }

        // Output format for date
        private static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        // the name of the variable to be set in order to view the diagnostic messages 
        // follows pattern <ASSEMBLY NAME>TraceLevel
        private static readonly String switchName;

        // Current assembly name
        private static readonly AssemblyName assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();

        // Trace Switch for this assembly
        private static readonly TraceSwitch swich;

        public RTCTrace()
	    {
        }

        /// <summary>
        /// Runs once per AppDomain before first use. With this assembly the switch name is
        /// "SCMSatResourcesTraceLevel", which is the key to set in configuration.
        /// </summary>
        static RTCTrace()
        {
            switchName = assemblyName.Name + "TraceLevel";
           
            swich = new TraceSwitch(switchName,
                                    "The Switch for assemly" + assemblyName.FullName);

            // Copied once here; later changes to the logger's timestamp are not seen unless
            // Timestamp is set again.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Represents the exception in very readable format
        /// </summary>
        /// <param name="ex"></param>
        internal static void Exception(Exception ex)
        {
            // Writes unconditionally, ignoring both switches, so exceptions passed here are always
            // traced.
            String prefix = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", 
                ex.GetType().ToString(),
                ex.Message, 
                ex.StackTrace), 
                prefix);
        }

        /// <summary>
        /// Traces a string
        /// </summary>
        /// <param name="level"></param>
        /// <param name="s"></param>
        internal static void Msg(System.Diagnostics.TraceLevel level, String s)
        {
            String prefix = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // TraceLevel runs Off=0 to Verbose=4. A message is written if either this assembly's
            // switch or the logger's last known switch is at or above its level, so raising either
            // one is enough. Error is written even when both are Off.
            Trace.WriteLineIf(swich.Level >= level ||
                              Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                              level == TraceLevel.Error, s, prefix);  // we should always be able to log error messages!
        }

        /// <summary>
        /// Traces an object
        /// </summary>
        /// <param name="level"></param>
        /// <param name="o"></param>
        internal static void Msg(System.Diagnostics.TraceLevel level, Object o)
        {
            String prefix = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // Same gating as the string overload; the object is written using its ToString text.
            Trace.WriteLineIf(swich.Level >= level ||
                              Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                              level == TraceLevel.Error, o, prefix);  // we should always be able to log error messages!
        }


        /// <summary>
        /// Gets the trace level of a given assembly
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return RTCTrace.swich.Level; }
            // Changes only this assembly's switch. Lowering it cannot silence messages the
            // logger's switch still admits.
            set { RTCTrace.swich.Level = value; }
        }
    }
}
