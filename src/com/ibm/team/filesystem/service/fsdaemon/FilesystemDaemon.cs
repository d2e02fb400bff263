/*
 * Launches or attaches to an scm.exe daemon process serving one file area, which is a sandbox
 * directory or none, and exposes the resulting connection info. The constructor locates scm.exe,
 * reads debug and logging switches from environment variables and prepares log file names. Start
 * either reuses a daemon already known for the area, reads connection details from a running
 * daemon's metadata, or launches a new process and polls its redirected output until connection
 * info can be parsed. Output arrives on background threads into OutputBuffer objects, which wake
 * the polling loop through the monitor on the buffer. Stop clears the connection info and closes
 * any output log files.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.rest;
using com.ibm.team.filesystem.service.resources;
using com.ibm.team.filesystem.client.workitems;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.service;
using com.ibm.team.filesystem.service.@internal.rest;

namespace com.ibm.team.filesystem.service.fsdaemon {
    /// <summary>
    /// This class is used to communicate with an instance of an SCM daemon that is open on a given file system directory.
    /// </summary>
    class FilesystemDaemon {

        /// <summary>
        /// Start command templates: {0} is the language passed with -nl and the next placeholder is
        /// the file area; the NO_CFA forms name no directory.
        /// </summary>
        private const string COMMAND_START_WITH_NL = "-nl {0} daemon start \"{1}\" -c 120000 -i 1000";  
        /// <summary>
        /// Root folder variants leave the path unquoted, because a root such as C:\ would put its
        /// trailing backslash right before the closing quote, which Windows command-line parsing
        /// reads as an escaped quote.
        /// </summary>
        private const string COMMAND_START_ROOT_FOLDER_WITH_NL = "-nl {0} daemon start {1} -c 120000 -i 1000";  
        private const string COMMAND_START_WITH_NL_NO_CFA = "-nl {0} daemon start -c 120000 -i 1000";  
        private const string COMMAND_START = "daemon start \"{0}\" -c 120000 -i 1000"; 
        private const string COMMAND_START_ROOT_FOLDER = "daemon start {0} -c 120000 -i 1000"; 
        private const string COMMAND_START_NO_CFA = "daemon start -c 120000 -i 1000"; 
        private const string COMMAND_STOP = "daemon stop \"{0}\"";

		/// <summary>
		/// Location of scm.exe relative to the third-party folder from EnvironmentUtil;
		/// GetSCMExePath combines the two.
		/// </summary>
		const string RELATIVE_SCM_PATH = "scmtools\\eclipse\\scm.exe";
        private const string RELATIVE_LOCK_FILE_PATH = ".jazz5\\.descriptors.dat";
        private readonly string APP_DIR = EnvironmentUtil.GetRelativeApplicationDirectory();
        /// <summary>
        /// Default JDWP port. SetupDaemonDebugging replaces it with a random one when DEBUG_DAEMON
        /// is on, and the default stays if that setup throws.
        /// </summary>
        private int debugPort = 7777;

        private string localFileArea;
        private readonly string scmPath;
        private System.Diagnostics.Process daemonProcess;
        /// <summary>
        /// Set true when connection info was parsed from the standard output of the process
        /// launched here, and false when it came from metadata or from error output.
        /// </summary>
        private bool ownDaemon;

        private bool debugDaemon;
        private string logFilePath = string.Empty;
        /// <summary>
        /// Created on the first launch and reused by later ones, so their line counts and text span
        /// every launch made by this instance.
        /// </summary>
        private FilesystemDaemon.OutputBuffer standardOut;
        private FilesystemDaemon.OutputBuffer standardError;
        private bool logDaemonOutputAndError;
        /// <summary>
        /// Bare daemon log path, checked with File.Exists before the file is added to the
        /// diagnostic zip; logFilePath holds the quoted form.
        /// </summary>
        private string LogPath { get; set; }
        private string daemonOutputFilePath = string.Empty;
        private string daemonErrorFilePath = string.Empty;
        private String DaemonOutputFilePath {
            get {
                return daemonOutputFilePath;
            }
            set {
                daemonOutputFilePath = value;
            }
        }
        private String DaemonErrorFilePath {
            get {
                return daemonErrorFilePath;
            }
            set {
                daemonErrorFilePath = value;
            }
        }
        /// <summary>
        /// JVM arguments appended after -vmargs: a JDWP socket debug agent listening on the {0}
        /// port, with suspend=n so the JVM runs without waiting for a debugger. After the first
        /// formatting no placeholder remains, so later starts keep the same port.
        /// </summary>
        private string debugArgs = " -vmargs -Xrunjdwp:transport=dt_socket,server=y,suspend=n,address={0} -Dorg.eclipse.emf.ecore.plugin.EcorePlugin.doNotLoadResourcesPlugin=true";
        /// <summary>
        /// Bounds passed to Random.Next, whose upper bound is exclusive, so the port falls between
        /// 7777 and 9999.
        /// </summary>
        private static int RANDOM_SEED_MIN = 7777;
        private static int RANDOM_SEED_MAX = 10000;
		private static Random random = new Random();

        /// <summary>
        /// Constructs an instance of FilesystemDaemon.
        /// </summary>
        /// <param name="sandbox">The name of the sandbox.</param>
        internal FilesystemDaemon(string sandbox) {

            // Resolved first: GetSCMExePath throws FSDaemonConnectionException when scm.exe is
            // absent, so construction fails without an executable.
            this.scmPath = GetSCMExePath();
            this.localFileArea = sandbox;
            
            SetupDaemonDebugging();

            // From here on the static logger event holds a delegate to this instance; when the
            // event fires, the handler adds any existing daemon log files to the diagnostic zip.
            Logger.FireContributePaths += new EventHandler<EventArgs>(Logger_FireContributePaths);
        }

        private void Logger_FireContributePaths(object sender, EventArgs e) {
            // Each file is added only if its switch is on, its path was set and the file exists,
            // so a failed setup or an unstarted daemon adds nothing.
            if (debugDaemon && !String.IsNullOrEmpty(LogPath) && System.IO.File.Exists(LogPath)) {
                Logger.AddLogFileToZip(LogPath);
            }
            if (logDaemonOutputAndError) {
                if (!String.IsNullOrEmpty(DaemonOutputFilePath) && System.IO.File.Exists(DaemonOutputFilePath)) {
                    Logger.AddLogFileToZip(DaemonOutputFilePath);
                }
                if (!String.IsNullOrEmpty(DaemonErrorFilePath) && System.IO.File.Exists(DaemonErrorFilePath)) {
                    Logger.AddLogFileToZip(DaemonErrorFilePath);
                }
            }
        }

        private void SetupDaemonDebugging() {
            try {

                // Both switches accept TRUE in any letter case; any other value, or an unset
                // variable, leaves them false.
                if (string.Equals(Environment.GetEnvironmentVariable("DEBUG_DAEMON"), "TRUE", StringComparison.OrdinalIgnoreCase)) {
                    this.debugDaemon = true;
                }

                if (string.Equals(Environment.GetEnvironmentVariable("LOG_DAEMON_OUTPUT"), "TRUE", StringComparison.OrdinalIgnoreCase)) {
                    this.logDaemonOutputAndError = true;
                }

                
            }
            catch (Exception ex) {
                // A failure reading the variables is traced at Info and does not stop
                // construction.
                RTCTrace.Msg(TraceLevel.Info, "Exception getting environment variable DEBUG_DAEMON or LOG_DAEMON_OUTPUT" + ex);
            }

			try {
				if (this.debugDaemon || this.logDaemonOutputAndError) {
	                // Log files go in APP_DIR under the roaming application data folder, which is
	                // created when missing.
	                string localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
	                string tempDir = System.IO.Path.Combine(localApplicationData, APP_DIR);
	                if (!System.IO.Directory.Exists(tempDir)) {
	                    System.IO.Directory.CreateDirectory(tempDir);
	                }
                    if (this.debugDaemon) {
                        string logFileName = string.Format("daemonLog-{0}.txt", RTCTrace.Timestamp);
                        this.logFilePath = System.IO.Path.Combine(tempDir, logFileName);
                        this.LogPath = this.logFilePath;
                        // From here logFilePath holds the quoted form, while LogPath keeps the
                        // bare path for existence checks.
                        this.logFilePath = "\"" + this.logFilePath + "\"";
                        this.debugPort = random.Next(RANDOM_SEED_MIN, RANDOM_SEED_MAX);
                    }
                    if (this.logDaemonOutputAndError) {
                        // The shared counter is incremented before use, so each instance that logs
                        // output gets its own pair of files, e.g. daemonOutput-<timestamp>-2.txt
                        // and daemonError-<timestamp>-2.txt.
                        FilesystemDaemonController.DefaultInstance.IncrementCounter();
                        String outputFilePath = string.Format("daemonOutput-{0}-{1}.txt", RTCTrace.Timestamp, FilesystemDaemonController.DefaultInstance.Counter);
                        this.DaemonOutputFilePath = System.IO.Path.Combine(tempDir, outputFilePath);
                        String errorFilePath = string.Format("daemonError-{0}-{1}.txt", RTCTrace.Timestamp, FilesystemDaemonController.DefaultInstance.Counter);
                        this.DaemonErrorFilePath = System.IO.Path.Combine(tempDir, errorFilePath);
                    }
				}
		    } catch (Exception ex) {
				// The failure is traced and swallowed: values set before it stay, and the rest
				// keep their defaults such as port 7777 and empty paths.
				RTCTrace.Msg(TraceLevel.Info, "Exception generating random debug port " + ex);
			}
        }

        /// <summary>
        /// Return information needed to connect to the daemon and perform operations on this are.
        /// </summary>
        /// <returns>An instance of FSDaemonConnectionInfo containing connection information.</returns>
        internal FSDaemonConnectionInfo ConnectionInfo {get; private set; }

        /// <summary>
        /// Starts the daemon on the directory given when instantiating this class, or attaches to and existing instance for the same file area.
        /// </summary>
        /// <exception cref="OperationCanceledException">The monitor has been cancelled while waiting for a response from the daemon.</exception>
        /// <exception cref="FSDaemonConnectionException">
        /// In any of the following situations..
        /// <ul>
        /// <li>The SCM daemon could not be started in the filing system directory.</li>
        /// <li>The SCM daemon responded without establishing a valid connection key and port number.</li>
        /// <li>An unexpected exception occured.</li>
        /// </ul>
        /// </exception>
        internal void Start(IProgressMonitor monitor) {
            // Every return path of InternalStart ends up here, including the metadata path, which
            // does not set ConnectionInfo itself.
            this.ConnectionInfo = InternalStart(monitor);
        }

        private FSDaemonConnectionInfo InternalStart(IProgressMonitor monitor) {
            // BeginWork returns the monitor used for the rest of the method; the finally block
            // calls Done on it on every exit.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemServiceResources.FilesystemDaemon_operation_start, 10+1);
            try {
                if (this.debugDaemon) {
		            // Done before any early return, so debugArgs then carries the chosen port,
		            // e.g. address=8123.
		            this.debugArgs = string.Format(this.debugArgs, this.debugPort);
                }

                // When the controller already has an active notification channel for this area,
                // nothing is launched and the current ConnectionInfo is returned.
                if (IsAttachedToARunningDaemon()) {
                    RTCTrace.Msg(TraceLevel.Warning, "FileSystemDaemon: using an already running daemon");
                    return this.ConnectionInfo;
                }

                String commandArgs;
                // A null or empty language means the -nl option is left out.
                String nl = ClientEnvironment.CurrentLanguageProvider.GetLanguage();
                string fileArea = this.localFileArea;
                
                // NO_CFA means there is no file area: the daemon starts without a directory, and
                // the metadata lookup below is skipped.
                if (FileSystemConstants.NO_CFA.Equals(fileArea)) {

                    if (!String.IsNullOrEmpty(nl)) {
                        commandArgs = String.Format(COMMAND_START_WITH_NL_NO_CFA, nl);
                    }
                    else {
                        commandArgs = COMMAND_START_NO_CFA;
                    }

                } else {

                    // Before starting a new daemon, check to see if one is already running (daemon on a higher directory
                    // than what we are trying to start)
                    FSDaemonConnectionInfo info = DaemonUtils.GetDaemonConnectionInformation(this.localFileArea, monitor);
                    // A daemon found through metadata is not owned here, and no process is
                    // launched.
                    if (info != null) { 
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("Getting port and key information from the metadata of a running Daemon, URI {0}, key {1}", info.BaseURI, info.Key));
                        ownDaemon = false;
                        return info;
                    }

                    // start a new daemon
                    if (!ResilientPath.IsDirectoryRoot(fileArea)) {
                        // With language en and area D:\work this yields: -nl en daemon start
                        // "D:\work" -c 120000 -i 1000.
                        if (!String.IsNullOrEmpty(nl)) {
                            commandArgs = String.Format(COMMAND_START_WITH_NL, nl, fileArea);
                        }
                        else {
                            commandArgs = String.Format(COMMAND_START, fileArea);
                        }
                    } else {
                        if (!String.IsNullOrEmpty(nl)) {
                            commandArgs = String.Format(COMMAND_START_ROOT_FOLDER_WITH_NL, nl, fileArea);
                        }
                        else {
                            commandArgs = String.Format(COMMAND_START_ROOT_FOLDER, fileArea);
                        }
                    }
                }

                if (this.debugDaemon) {
                    commandArgs += this.debugArgs;
                }
                
                RTCTrace.Msg(TraceLevel.Info, "Running daemon with arguments " + commandArgs); 

                // Handlers are attached before Start and asynchronous reading begins only after
                // it, as Process requires for redirected output events.
                daemonProcess = CreateProcess(scmPath, commandArgs);
                // Buffers are created only once; when output logging is on, a log file stream is
                // opened at that point.
                if(standardOut == null){
                    standardOut = new FilesystemDaemon.OutputBuffer(logDaemonOutputAndError, DaemonOutputFilePath);
                }
                if(standardError == null){
                    standardError = new FilesystemDaemon.OutputBuffer(logDaemonOutputAndError, DaemonErrorFilePath);
                }
                daemonProcess.OutputDataReceived += new DataReceivedEventHandler(standardOut.ReadHandler);
                daemonProcess.ErrorDataReceived += new DataReceivedEventHandler(standardError.ReadHandler);
                daemonProcess.Exited += new EventHandler(OnProcessExited);

                RTCTrace.Msg(TraceLevel.Warning, "FileSystemDaemon: trying to start a new daemon process"); 
                daemonProcess.Start();
                daemonProcess.BeginOutputReadLine();
                daemonProcess.BeginErrorReadLine();

                monitor.Worked(1);

                // Cancellation right after launch calls Stop, which clears the connection info and
                // closes log files, and then throws.
                if (monitor.Canceled) {
                    Stop(null);
                    throw new OperationCanceledException();
                }

                // Wait up to 120 seconds for an answer, with some delays to prevent constant process start...
                int retries = 60;
                FSDaemonConnectionInfo info2 = null;
                // Keeps the same output from being parsed twice: parsing is retried only after new
                // lines arrive.
                int lastNumOutputLines = 0;

                while (info2 == null && retries > 0) {
                    monitor.Worked(1);
                    if (monitor.Canceled) {
                        Stop(null);
                        throw new OperationCanceledException();
                    }

                    // Locks the same object that OutputBuffer.ReadHandler locks. Monitor.Wait
                    // releases it so lines can be appended, and it returns when ReadHandler pulses
                    // after a new line or after 2000 ms.
                    lock (standardOut) {
                        System.Threading.Monitor.Wait(standardOut, 2000);
                        int numLines = standardOut.NumberOfLines;

                        string msg = "FileSystemDaemon: trying to create connection info from command " + standardOut.Buffer; 
                        RTCTrace.Msg(TraceLevel.Warning, msg);
                        
                        // At least two lines are needed before parsing. For example, once 3 lines
                        // have been parsed, a later pass still at 3 lines skips parsing until a
                        // 4th line arrives.
                        if (numLines >= 2 && numLines != lastNumOutputLines) {
                            info2 = FSDaemonConnectionInfo.CreateFromCommandOutput(standardOut.Buffer);
                            lastNumOutputLines = numLines;

                            if (info2 != null) {
                                ownDaemon = true;
                            }
                        }

                        // Each pass with no info from standard output also tries the error output;
                        // success there marks the daemon as not owned, and the loop ends because
                        // info2 is set.
                        if (info2 == null) { //may be an error because of an invalid -nl arg
                            info2 = FSDaemonConnectionInfo.CreateFromErrorOutput(standardError.Buffer);
                            ownDaemon = false;
                        }

                    }
			    	retries--;
                }

                // When the process has exited without info, the error output is reported if there
                // is any, otherwise the standard output.
                if (daemonProcess.HasExited && info2 == null) {
                    string err = standardError.Buffer;
                    if (err.Length > 0) {
                        throw new FSDaemonConnectionException(string.Format(FilesystemServiceResources.FilesystemDaemon_error_start_error_in_output, scmPath, localFileArea, err));
                    }
                    throw new FSDaemonConnectionException(string.Format(FilesystemServiceResources.FilesystemDaemon_error_start_exited, scmPath, localFileArea, standardOut.Buffer));
                }

                // Reached when the process is still running after all passes without a parsable
                // key and port.
                if (info2 == null) {
                    throw new FSDaemonConnectionException(string.Format(FilesystemServiceResources.FilesystemDaemon_error_cannot_get_key_port, scmPath, localFileArea, standardOut.Buffer));
                }

                // Removing a new delegate for the same method and target detaches the one added
                // earlier, so later output no longer reaches the buffers.
                daemonProcess.OutputDataReceived -= new DataReceivedEventHandler(standardOut.ReadHandler);
                daemonProcess.ErrorDataReceived -= new DataReceivedEventHandler(standardError.ReadHandler);
                
                RTCTrace.Msg(TraceLevel.Warning, string.Format("Started new SCM daemon ({0}) at {1}: {2}", scmPath, localFileArea, info2));
                // When the info came from error output, the process reference is dropped.
                if (!ownDaemon) {
                    daemonProcess = null;
                }
                this.ConnectionInfo = info2;
                return info2;

            } 
            catch (OperationCanceledException) {
                // Cancellation and connection errors pass through unchanged; only other exceptions
                // are wrapped below with the scm path and file area.
                throw;
            }
            catch (FSDaemonConnectionException) {
                throw;
            }
            catch (Exception connectionException) {
                throw new FSDaemonConnectionException(string.Format(FilesystemServiceResources.FilesystemDaemon_error_exeption_thrown, scmPath, localFileArea, connectionException));
            }
            finally {
                monitor.Done();
            }
        }

        private void OnProcessExited(object sender, EventArgs e) {
            RTCTrace.Msg(TraceLevel.Info, string.Format("Process exited for SCM daemon ({0}) on {1}", scmPath, this.localFileArea));
        }

        /// <summary>
        /// Check if this instance of FileSystemDaemon is attached to a running instance of scm daemon.
        /// </summary>
        /// <returns>True if connected to a running instance, otherwise false.</returns>
        internal bool IsAttachedToARunningDaemon() {
            // Delegates to the shared controller, keyed by this file area.
            return FilesystemDaemonController.DefaultInstance.HasActiveNotificationChannel(localFileArea);
        }


        /// <summary>
        /// Stop this running daemon instance
        /// </summary>
        internal void Stop(IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemServiceResources.FilesystemDaemon_operation_stop, 1);
            try {
				RTCTrace.Msg(TraceLevel.Warning, "FileSystemDaemon: daemon stop for CFA " + localFileArea); 
                ConnectionInfo = null;

                // Output log files exist only when output logging is on, so they are closed only
                // in that case.
                if (logDaemonOutputAndError) {
                    this.standardError.CloseLogFile();
                    this.standardOut.CloseLogFile();
                }
            }
            catch (Exception e) {
                // Any failure, including one while closing the files, is wrapped with the scm path
                // and file area.
                throw new FSDaemonConnectionException( 
                    string.Format(FilesystemServiceResources.FilesystemDaemon_error_stop_exception_occurred, scmPath, localFileArea, e));
            }
            finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// UseShellExecute must be false for stream redirection to work; CreateNoWindow keeps the
        /// console process hidden.
        /// </summary>
        private static Process CreateProcess(string commandName, string arguments) {
            return new Process() {
                StartInfo = {
                    FileName = commandName,
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                }
            };
        }

        /// <summary>
        /// Get the SCM executable path by the following procedure...
        /// Look for it in the third-party folder.
        /// </summary>
        private static string GetSCMExePath() {

            //Get third-party dir
            string pluginDir = EnvironmentUtil.Get3rdPartyFolderLocation();
            // For example, a third-party folder C:\x gives C:\x\scmtools\eclipse\scm.exe.
            string tempFile = ResilientPath.Combine(pluginDir, RELATIVE_SCM_PATH);

            if (System.IO.File.Exists(tempFile)) {
                return tempFile;
            }

            // Reached only when that file does not exist; the constructor lets this exception
            // propagate.
            throw new FSDaemonConnectionException(string.Format(FilesystemServiceResources.FilesystemDaemon_error_scm_path_not_valid, tempFile));

        }

        /// <summary>
        /// Collects lines from one redirected stream and counts them. It can also append them to a
        /// log file, and it signals waiters on itself whenever a line arrives.
        /// </summary>
        private class OutputBuffer {
            private readonly StringBuilder processOutput = new StringBuilder();
            private int numLines;
            private string outputFile;
            private bool logOutput;
            private System.IO.FileStream logOutputFile;


            public OutputBuffer(bool logOutputInFile, String outputFilePath) {
                if (logOutputInFile) {
                    this.outputFile = outputFilePath;
                    this.logOutput = true;
                    // FileMode.Append creates the file or appends to an existing one; the stream
                    // stays open until CloseLogFile.
                    this.logOutputFile = new System.IO.FileStream(this.outputFile, System.IO.FileMode.Append);
                }
            }

            public void ReadHandler(object sendingProcess, DataReceivedEventArgs outLine) {
                // Null data marks the end of the stream and empty lines carry nothing, so neither
                // is counted or signalled.
                if (!string.IsNullOrEmpty(outLine.Data)) {
                    lock (this){
                        StringBuilder strBuilder = processOutput.Append(outLine.Data).Append(Environment.NewLine);
                        numLines++;
                        
                        if (logOutput) {
                            try {
                                byte[] output = System.Text.Encoding.UTF8.GetBytes(strBuilder.ToString());
                                int outputByteSize = output.Length;
                                logOutputFile.Write(output, 0, outputByteSize);
                                logOutputFile.Flush();
                            } catch (Exception e) {
                                // Write failures are traced and do not stop the buffering or the
                                // pulse below.
                                RTCTrace.Msg(TraceLevel.Info, "Exception writing into " + this.outputFile + " " + e);				
                            }
                        }
                        // Wakes the polling loop in InternalStart, which waits on this same
                        // object.
                        System.Threading.Monitor.PulseAll(this);
                    }
                }
            }

            /// <summary>Retrieve the number of lines received since the file began.</summary>
            public int NumberOfLines {
                // Counts only non-empty lines, across every launch that uses this buffer.
                get {
                    lock (this) {
                        return this.numLines;
                    }
                }
            }

            /// <summary>Retrieve the content buffered so far.</summary>
            public string Buffer{
                get {
                    // Read under the lock so a line being appended is never seen half-written.
                    lock (this) {
                        return processOutput.ToString();
                    }
                }
            }

            public void CloseLogFile(){
                // Stop calls this only when output logging is on, the only case in which a stream
                // was opened.
                logOutputFile.Close();
            }
        }
    }
}
