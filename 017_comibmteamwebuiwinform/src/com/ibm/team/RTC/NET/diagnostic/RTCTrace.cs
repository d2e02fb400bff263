using System;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Class RTCTrace can be used for logging purposes. It includes a variety of methods adding or replacing 
    /// standard core diagnostic trace functionalities.
    /// </summary>

    class RTCTrace
    {

        /// <summary>
        /// Milliseconds in the prefix make it possible to order calls that fall within the same
        /// second.
        /// </summary>
        private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        /// <summary>
        /// Getter/Setter for the current timestamp.
        /// </summary>
        public static String Timestamp { get; set; }

        // Constructor, initializing all static fields
        static RTCTrace()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            // The switch name follows the assembly name, for example "MyLib" gives
            // "MyLibTraceLevel", so each assembly that links this file is configured on its own in
            // app.config.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Read once when the class is first used; later changes to the Logger timestamp are
            // not picked up unless the property is set again.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Getter/Setter for the traceLevel of the assembly.
        /// </summary>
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
        /// The exception display method used instead of a standard Stacktrace.
        /// </summary>
        /// <param name="ex">The current exception in form of type Exception.</param>
        internal static void Exception(Exception ex)
        {
            string timestamp = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace), timestamp);
        }

        /// <summary>
        /// The explicit message display method.
        /// </summary>
        /// <param name="level">The current tracelevel as a TraceLevel type.</param>
        /// <param name="s">The message in form of a string.</param>
        internal static void Msg(TraceLevel level, String s)
        {
            String timestamp = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // A message is written when either the per-assembly switch or the global switch allows
            // its level. Error is always written, even with both switches at Off, because Off is 0
            // and Error is 1.
            Trace.WriteLineIf((int)swich.Level >= (int)level // for assemblies that have set their trace levels
                              || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level // if the general RTC trace level is high enough
                              || level.Equals(TraceLevel.Error), // any error needs to get displayed
                              s,
                              timestamp);
        }

        /// <summary>
        /// The display method implementing the ToString() method.
        /// </summary>
        /// <param name="level">The current tracelevel as a TraceLevel type.</param>
        /// <param name="o">The object where ToString() gets called for.</param>
        internal static void Msg(TraceLevel level, Object o)
        {
            String timestamp = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf((int)swich.Level >= (int)level // for assemblies that have set their trace levels
                              || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level // if the general RTC trace level is high enough
                              || level.Equals(TraceLevel.Error), // any error needs to get displayed
                              o,
                              timestamp);
            
        }
    }
}
