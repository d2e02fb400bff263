using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Class for writing trace messages. 
    /// The class uses the TraceSwitch structure to configure itself and decide whether the incoming messages are to be sent or not.
    /// 
    /// Application configuration file must define a trace switch called per assembly Name + "TraceLevel" e.g. app.exe.config:
    /// 
    /// <configuration>
    ///  <system.diagnostics>
    ///       <switches>
    ///      <add name="SCMGitLibraryTraceLevel" value="3" />
    ///    </switches>
    ///	</configuration>
    /// Values for setting Trace Level are: 0:Off 1:Error 2:Warning : 3: Info 4: Verbose
    /// 
    /// Syntax Help    
    /// 
    /// Configuration switch names: ProgName + "TraceLevel"
    /// 
    /// AssemblyTraceLevel - switch value interpretation:
    ///      0 - no output
    ///      1 - error messages only 
    ///      2 - warnings and errors only
    ///      3 - all messages including comments, enter/exit message
    ///      4 - Verbose: All Messages including performance counters
    ///      
    ///  AssemblyTraceLevel - get assembly trace level
    /// </summary>
    class RTCTrace
    {

        /// <summary>
        /// Millisecond timestamp put at the start of every trace category.
        /// </summary>
        private static readonly String dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;

        // You must add the following to your App.Config/Config file to specify the
        // default trace level if none is specified
        // < switch name="SCMGitLibraryTraceLevel" value="0" />
        private static readonly TraceSwitch swich;
        public static string Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the trace level of this assembly's switch.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
            assemblyName = Assembly.GetExecutingAssembly().GetName();
            // The switch name is derived from the executing assembly, e.g. an assembly named
            // SCMGitLibrary reads the config switch "SCMGitLibraryTraceLevel".
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Captured once when the type is first used; later changes on Logger are not picked
            // up.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Writes exception information to the Trace listeners.
        /// </summary>
        /// <param name="ex">
        /// An Exception to trace to file/listener.
        /// </param>
        internal static void Exception(Exception ex)
        {
            // Written without checking the switch, so exceptions are always traced.
            String category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLine(String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace), category);
        }

        /// <summary>
        /// Write a string to the trace listener(s) if the assembly log level is >= the supplied trace level;
        /// </summary>
        /// <param name="level"></param>
        /// <param name="s"></param>
        internal static void Msg(TraceLevel level, String s)
        {
            String category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            // Writes when either this assembly's switch or the logger's last known switch reaches
            // the level, and always for errors.
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, s, category);
        }
        
        /// <summary>
        /// Same filtering as the string overload, for objects written through their string form.
        /// </summary>
        internal static void Msg(TraceLevel level, Object o)
        {
            String category = DateTime.Now.ToString(dateFormat) + " " + assemblyName.Name;
            Trace.WriteLineIf((int)swich.Level >= (int)level || (int)Logger.DefaultInstance.LastKnownTraceSwitch.Level >= (int)level || level == TraceLevel.Error, o, category);
        }
    }
}
