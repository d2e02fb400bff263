using System;
using System.Windows.Forms;
using com.ibm.team.RTC.NET.diagnostic;
using Logger = com.ibm.team.foundation.core.tracing.Logger;
using System.Diagnostics;
using com.ibm.team.foundation.core.client;
using com.ibm.team.process.webui.winform;

namespace com.ibm.team.process.webui
{
    internal static class WinFormsBrowserProgram
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Logging is configured before the argument check so the error below reaches the
            // configured log file at the configured level.
            ConfigureLogger(args);
            // Six arguments are required: parent process id, process key, log prefix, log level,
            // editor assembly path and editor class name.
            if(args.Length < 6)
            {
                RTCTrace.Msg(TraceLevel.Error, "Failed to initialize web editor due to incorrect arguments. Expected minimum 6 arguments, received " + args.Length);
                RTCTrace.Msg(TraceLevel.Info, "Passed arguments: " + String.Join(" ", args));
                return;
            }

            RTCTrace.Msg(TraceLevel.Info, "Total number of arguments = " + args.Length);
            RTCTrace.Msg(TraceLevel.Verbose, "Parent process Id is: " + args[0]);
            RTCTrace.Msg(TraceLevel.Verbose, "Process key is: " + args[1]);
            RTCTrace.Msg(TraceLevel.Verbose, "Log file prefix is: " + args[2]);
            RTCTrace.Msg(TraceLevel.Verbose, "Log level for the external process is: " + args[3]);
            RTCTrace.Msg(TraceLevel.Verbose, "Editor assembly name is: " + args[4]);
            RTCTrace.Msg(TraceLevel.Verbose, "Editor assembly class name is: " + args[5]);
            // Visual styles and text rendering must be set before any form is created, so these
            // come before the factory call.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            WinFormsBrowserForm form = WinFormFactory.DefaultInstance.CreateWinForm(args[4], args[5]);
            // Only the parent process id and process key are handed to the form.
            form.Init(args[0], args[1]);
            RTCTrace.Msg(TraceLevel.Verbose, "WinFormBrowserForm Initialization done!");
            RTCTrace.Msg(TraceLevel.Info, "Type of the initialized WinForm is: " + form.GetType());
            // setup hooks
            BrowserWindowsInterop.Hook();

            Application.Run(form);

            // unhook so we don't mess up anyone else
            BrowserWindowsInterop.Unhook();
        }

        /// <summary>
        /// Arg1: Parent process ID
        /// Arg2: "Process Key"
        /// Arg3: RTC log dir path
        /// Arg4: RTC client out of process logging level
        /// </summary>
        private static void ConfigureLogger(string[] args)
        {
            // Overriding the current preferences store as we don't have access to the workspace configurations through DefaultEmbeddedInstance
            // DefaultEmbeddedInstance relies on the FoundationActivator Plugin which is not available here. We only pass on the parent process Id and
            // the process key. The user preferences can thus be resolved only through this custom ApplicatoinPreferencesStore.
            ClientEnvironment.CurrentApplicationPreferencesStore = new WinFormsApplicationPreferencesStore();

            string prefix = null;
            TraceLevel traceLevel;
            // With at least three arguments the file prefix is taken from them, e.g. "C:\logs\rtc"
            // and pid 1234 give "C:\logs\rtc-WinFormProcess-1234".
            if (args.Length > 2)
            {
                prefix = args[2] + "-WinFormProcess-" + args[0];
                String pTraceLevel = args.Length > 3 ? args[3] : null;
                // Matching is exact and case-sensitive against the enum names; "Error", an unknown
                // value or a missing fourth argument all give Error.
                if (TraceLevel.Off.ToString().Equals(pTraceLevel))
                {
                    traceLevel = TraceLevel.Off;
                }
                else if (TraceLevel.Warning.ToString().Equals(pTraceLevel))
                {
                    traceLevel = TraceLevel.Warning;
                }
                else if (TraceLevel.Info.ToString().Equals(pTraceLevel))
                {
                    traceLevel = TraceLevel.Info;
                }
                else if (TraceLevel.Verbose.ToString().Equals(pTraceLevel))
                {
                    traceLevel = TraceLevel.Verbose;
                }
                else
                {
                    traceLevel = TraceLevel.Error;
                }
            }
            else
            {
                // Without arguments the prefix uses the start minute and this process id, e.g.
                // "20240101-0930-1WinFormProcess-5678".
                prefix = String.Format("{0}-{1}", DateTime.Now.ToString("yyyyMMdd-HHmm"), 1) + "WinFormProcess-" + Process.GetCurrentProcess().Id;
                traceLevel = TraceLevel.Error;
            }

            Logger.FileNamePrefix = prefix;
            Logger.DefaultInstance.LastKnownTraceSwitch.Level = traceLevel;
        }
    }
}
