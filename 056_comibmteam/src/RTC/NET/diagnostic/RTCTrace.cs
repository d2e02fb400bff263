/*
 * Holds tracing state for the executing assembly. The static constructor builds a TraceSwitch
 * named after that assembly, and AssemblyTraceLevel reads and writes the switch's level. The
 * helper methods each build a local timestamp followed by the assembly's short name as a message
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;
namespace com.ibm.team.RTC.NET.diagnostic
{
class RTCTrace
        {
            private const String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

            private static readonly String switchName;
            private static readonly AssemblyName assemblyName;
            public static string Timestamp { get; set; }
            private static readonly TraceSwitch swich;

            internal static TraceLevel AssemblyTraceLevel
            {
                get { return swich.Level; }
                set { swich.Level = value; }
            }

            static RTCTrace()
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                assemblyName = assembly.GetName();
                // For an assembly whose short name is Foo, the switch is named FooTraceLevel.
                switchName = assemblyName.Name + "TraceLevel";
                swich =
                    new TraceSwitch(switchName,
                                    "The Switch for assemly" + assemblyName.FullName);
                // Timestamp is taken from the logger's default instance once, when the class is
                // first used.
                Timestamp = Logger.DefaultInstance.Timestamp;
            }


            internal static void Exception(Exception ex)
            {
                // The timestamp is local time with milliseconds. The prefix is that time, a space
                // and the assembly's short name.
                string timestamp = DateTime.Now.ToString(dateFormat);
                string moduleClassType = timestamp + " " + assemblyName.Name;
                // The exception's type, message and stack trace are joined into one line.
                string exceptionInfo = String.Format(
                        "Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                        ex.GetType().ToString(), ex.Message, ex.StackTrace);
            }
            internal static void Msg(TraceLevel level, string s)
            {
                String timestamp = DateTime.Now.ToString(dateFormat);
                string moduleClassType = timestamp + " " + assemblyName.Name;
            }
            internal static void Msg(TraceLevel level, object o)
            {
                String timestamp = DateTime.Now.ToString(dateFormat);
                string moduleClassType = timestamp + " " + assemblyName.Name;
            }

        }
}
