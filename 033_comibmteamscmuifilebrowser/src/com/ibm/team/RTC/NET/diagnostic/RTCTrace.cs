/*
 * Static tracing helper that writes timestamped lines to System.Diagnostics.Trace, using the
 * executing assembly's name as part of each line's category. The static constructor runs before
 * any member is used. It builds a TraceSwitch named after the assembly plus "TraceLevel", so its
 * level can be set from configuration under that name. It also copies the timestamp from the
 * default Logger. Exception writes unconditionally, while Msg filters by level against this switch
 * and the Logger's last known switch.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        static readonly string switchName;
        static readonly AssemblyName assemblyName;
        static readonly TraceSwitch swich;
        public static String Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {


            assemblyName = Assembly.GetExecutingAssembly().GetName();
            switchName = assemblyName.Name + "TraceLevel";
            // The switch name is the one configuration uses to set the level, so renaming the
            // assembly changes which setting applies.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            RTCTrace.Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            string now = DateTime.Now.ToString(dateFormat) + " " + RTCTrace.assemblyName.Name;


            Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
             ex.GetType().ToString(), ex.Message, ex.StackTrace), now);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string now = DateTime.Now.ToString(dateFormat) + " " + RTCTrace.assemblyName.Name;


            // A message passes if either switch reaches its level, and Error always passes; for
            // example, with this switch at Warning (2) and the Logger switch at Verbose (4), an
            // Info (3) message is written.
            if ((swich.Level >= level) ||
                (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error))
                Trace.WriteLine(s, now);
        }
        internal static void Msg(TraceLevel level, object o)
        {
            string now = DateTime.Now.ToString(dateFormat) + " " + RTCTrace.assemblyName.Name;

            if ((swich.Level >= level) ||
                (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error))
                Trace.WriteLineIf((swich.Level >= level || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level)
                    || (level == TraceLevel.Error)), o, now);
        }



    }
}
