namespace com.ibm.team.RTC.NET.diagnostic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics;

    using com.ibm.team.foundation.core.tracing;
    using Logger = com.ibm.team.foundation.core.tracing.Logger;

    using System.Windows.Forms;
    using System.Reflection;

    /// <summary>
    /// Per-assembly trace helpers. A message is written when either this assembly's switch or the
    /// shared logger switch allows it.
    /// </summary>
    internal class RTCTrace
    {
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        public static string Timestamp { get; set; }

        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;        
        private static readonly TraceSwitch swich;
        

        static RTCTrace()
        {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            // Example: an assembly named "Foo" reads its level from a switch named
            // "FooTraceLevel".
            switchName = assemblyName.Name + "TraceLevel";

            swich = new System.Diagnostics.TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }
       
        /// <summary>
        /// Gets or sets the trace level for the assembly.  The assembly trace level is independent of the RTC Trace level
        /// and could be used when running standalone from RTC to diagnose issues.
        /// 
        /// The SWITCH level is set in the same manner as the RTC Trace level - with a .Level setting in the configuration file.
        /// The SWITCH name must match the assembly name of the running assembly (with no extension).  The test to set the switch
        /// level is as follows:
        /// 
        /// if (this.swich.TraceError) // checks the switch's value and determines if an error trace log message should be written
        /// if (this.swich.TraceWarning) // detemines if a warning healt check should be written
        /// if (this.swich.TraceInfo) // determines if a informmational message should be written
        /// if (this.swich.TraceVerbose) // verbose error logging - debugs and fine error messages
        /// 
        /// To dynamically alter the swith level use the AssemblyTraceLevel accessors.
        /// 
        /// </summary>
        internal static System.Diagnostics.TraceLevel AssemblyTraceLevel
        {
            get { return RTCTrace.swich.Level; }
            set { RTCTrace.swich.Level = value; }
        }

        

        internal static void Exception(Exception ex)
        {
            // The timestamp and assembly name are passed as the trace category, so listeners show
            // them as a prefix. This method ignores both switch levels.
            string prependStr = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(), ex.Message, ex.StackTrace), prependStr);
        }

        internal static void Msg(System.Diagnostics.TraceLevel level, string s)
        {
            string prependStr = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // TraceLevel runs Off=0 to Verbose=4, so a message passes when either switch is at or
            // above its level. Errors are always written.
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, s, prependStr);
        }

        /// <summary>
        /// Use this method when trace category is x.WriteLine(object value).
        /// </summary>
        /// <param name="level">TraceLevel setting for message</param>
        /// <param name="o">Trace object information</param>
        internal static void Msg(System.Diagnostics.TraceLevel level, object o)
        {
            string prependStr = System.DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, o, prependStr);
        }
    }
}
