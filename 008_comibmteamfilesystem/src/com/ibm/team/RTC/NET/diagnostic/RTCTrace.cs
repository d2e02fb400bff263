/*
 * Writes timestamped trace output for the executing assembly through System.Diagnostics.Trace.
 * Output is filtered by a per-assembly TraceSwitch and by the logger's last known switch. The
 * static constructor builds that switch and copies the logger's Timestamp, which other code reuses
 * when naming its log files.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        private static readonly string dateFormat;
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        /// <summary>
        /// Switch named after the assembly plus "TraceLevel", so its level can be set under that
        /// name in configuration or changed at run time through AssemblyTraceLevel.
        /// </summary>
        private static readonly TraceSwitch swich;
        
		public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel {
            get {
                return swich.Level;
            }
            set {
                swich.Level = value;
            }
        }

        static RTCTrace() {
            dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
			Timestamp = Logger.DefaultInstance.Timestamp;
        }

	    /// <summary>
	    /// Written unconditionally, unlike Msg; the category is the current time in dateFormat
	    /// followed by the assembly name.
	    /// </summary>
	    internal static void Exception(Exception ex) {
			string loggingMsg = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
			Trace.WriteLine(String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", 
				ex.GetType().ToString(), ex.Message, ex.StackTrace), loggingMsg);
		}
		
		internal static void Msg(TraceLevel level, string s) {
			string loggingMsg = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
	        // Written when either switch is at or above level, and always for Error. With
	        // TraceLevel running from Off 0 to Verbose 4, a Warning switch drops an Info message
	        // (2 >= 3 fails) unless the logger's switch is Info or Verbose.
	        Trace.WriteLineIf((int)swich.Level >= (int)level || 
                (int) Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int) level ||
                    level == TraceLevel.Error, s, loggingMsg);
		}

        internal static void Msg(TraceLevel level, object o) {
			string loggingMsg = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
	        Trace.WriteLineIf((int)swich.Level >= (int)level || 
                (int) Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int) level ||
                    level == TraceLevel.Error, o, loggingMsg);
		}

    }
}
