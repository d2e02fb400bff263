/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, gated by a per-assembly
 * TraceSwitch and by the shared logger's last known switch. The static constructor builds the
 * switch from the executing assembly's name and copies the logger's timestamp once. Msg writes
 * only when either switch allows the level, while Exception always writes; both use the local time
 * in dateFormat plus the assembly name as the trace category.
 */
namespace com.ibm.team.RTC.NET.diagnostic
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Reflection;
    using com.ibm.team.foundation.core.tracing;
	internal class RTCTrace
	{
		private static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
		private static readonly string switchName;
		private static readonly AssemblyName assemblyName;
		private static readonly TraceSwitch swich;

		public static string Timestamp
		{
			get;
			set;
		}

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

		static RTCTrace()
		{
			assemblyName = Assembly.GetExecutingAssembly().GetName();
			// For an assembly named Foo the switch is named FooTraceLevel, so its level can be set
			// under that name in configuration.
			switchName = assemblyName.Name + "TraceLevel";
			swich = new TraceSwitch(switchName,
				"The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
            
        }

		internal static void Exception(Exception ex)
		{
			var timestamp = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
			Trace.WriteLine(string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",ex.GetType().ToString(), ex.Message, ex.StackTrace) , timestamp);
		}

		internal static void Msg(TraceLevel level, string s )
		{
			var timestamp = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
			// Example: with this switch at Warning (2) and the logger switch at Warning, a Verbose
			// (4) message is dropped, but an Error message passes whatever either switch says,
			// even Off.
			Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, timestamp);
            
		}

		internal static void Msg(TraceLevel level, object o)
		{
			var timestamp = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, timestamp);
		}
	}
}
