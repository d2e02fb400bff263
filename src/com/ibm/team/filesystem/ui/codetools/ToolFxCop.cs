/*
 * Runs the FxCop command-line analyser over each project chosen by the tool configuration and
 * turns failed runs into SubOperationData entries for the caller. Execute filters the projects and
 * skips any whose build output needs a rebuild or is unchanged since the last recorded success.
 * For the rest it clears old log files, starts FxCop with redirected console streams and waits for
 * it to exit. A run fails when the exit code is nonzero or the XML log holds a breaking-category
 * entry; the console text is then saved and the failure's XML data names a file to open. The
 * single instance keeps success timestamps between calls and, through a handler subscribed in its
 * constructor, offers an open-log action for advice carrying its problem id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Xml;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.codetools
{
    /// <summary>
    /// The constructor is private, so DefaultInstance is the only instance created here.
    /// </summary>
    public class ToolFxCop : ICodeTool
	{
        #region Static Constants

        /// <summary>
        /// Created when the type is first used, so the advice handler is subscribed once and
        /// successfulRuns persists between Execute calls.
        /// </summary>
        public static ToolFxCop DefaultInstance = new ToolFxCop();

        public const string TOOL_ID = "com.ibm.team.scm.vsclient.fxcop";

        /// <summary>
        /// Serves both as the root element name written by GetXMLData and as the problem id that
        /// NewActionAdvises matches before offering the open-log action.
        /// </summary>
        private const string FXCOP_PROBLEM_ID = "fxcop_analysys_failed_error";

        private const string ProjectNameAttribute = "projectname";

        private const string ProjectPathAttribute = "projectpath";
        
        /// <summary>
        /// OpenOutputFile reads the path back under this key, so GetXMLData must write it under the
        /// same name.
        /// </summary>
        private const string OutputfilePathAttribute = "outputfilepath";

        /// <summary>
        /// IfAnalysisSucceed searches the XML log for this text; finding it marks the run as failed
        /// even when FxCop exited with 0.
        /// </summary>
        private const string FxCopError = "FixCategory=\"Breaking\"";

        #endregion

        #region Private Members

        /// <summary>
        /// Maps a project's UniqueName to the UTC last-write ticks of its build output at the last
        /// successful analysis. CodeToolUtil.IfAnalysisRequired is given this map, so an unchanged
        /// output is not analysed again.
        /// </summary>
        private readonly IDictionary<string, long> successfulRuns;

        #endregion

        #region Constructors

        private ToolFxCop()
        {
            successfulRuns = new Dictionary<string, long>(1);
            // The handler is static, and with only DefaultInstance constructed it is subscribed
            // once.
            TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += NewActionAdvises;
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Called for each new advice action. Only advice whose problem id equals FXCOP_PROBLEM_ID
        /// gets the open-log action; all other advice is left unchanged.
        /// </summary>
        private static void NewActionAdvises(object sender, AdviseActionEventArgs e)
        {
            string adviseProblemId = CodeToolUtil.GetAdviceProblemId(e.Data);

            if (FXCOP_PROBLEM_ID.Equals(adviseProblemId))
            {
                e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResources.OpenLogFileAction, new AdviseAction(OpenOutputFile)));
            }
        }

        /// <summary>
        /// xmldata is the markup built by GetXMLData, and repositoryurl is not read. A missing or
        /// empty outputfilepath value means nothing is opened.
        /// </summary>
        private static void OpenOutputFile(String repositoryurl, String xmldata)
        {
            string filePath;
            CodeToolUtil.GetActionData(xmldata).TryGetValue(OutputfilePathAttribute, out filePath);

            if (!string.IsNullOrEmpty(filePath))
            {
                // A failure to open the file is shown to the user in an error dialog and traced at
                // warning level; the exception is not rethrown.
                try
                {
                    Process.Start(filePath);
                }
                catch (Exception exception)
                {
                    MessageDetails msgDetails = new MessageDetails(FilesystemUIResources.ErrorOpeningLogFile, FilesystemUIResources.ErrorOpeningLogFile_MessageId, FilesystemUIResources.ErrorOpeningLogFile_UserAction, FilesystemUIResources.ErrorOpeningLogFile_UserExplanation);
                    MessageDialog.Error(null, FilesystemUIResources.OpenFileTitle, msgDetails);

                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Unable to open the FxCop file {0}", filePath));
                    RTCTrace.Msg(TraceLevel.Warning, exception.Message);
                }
            }
        }

        #endregion

        #region Implementation of ICodeTool

        /// <summary>
        /// The main entry point of FxCop tool execution. 
        /// </summary>
        /// <param name="toolConfigData">The configuration info</param>
        /// <param name="monitor">The progress reporting handle</param>
        public List<SubOperationData> Execute(ToolConfigData toolConfigData, IProgressMonitor monitor)
        {
            // toolConfigData must be an FxCopConfigData. The as-cast yields null for any other
            // type, and getEffectedProjects then dereferences it.
            FxCopConfigData configData = toolConfigData as FxCopConfigData;
            var lstOperationData = new List<SubOperationData>(1);

            ProjectInfo[] effectedProjects = getEffectedProjects(configData);

            if ((effectedProjects != null) && (effectedProjects.Length > 0))
            {
                // Each project is worth 25 progress units. For example, three projects give a
                // total of 75, and each finished project moves the bar by a third.
                int workPerEle = 25;

                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemUIResources.RunningCodeAnalysisToolMsg, configData.ToolName), workPerEle * effectedProjects.Length);

                foreach (ProjectInfo info in effectedProjects)
                {
                    try
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Running FxCop on project: " + info.ProjectName);          
                        monitor.Subtask = string.Format(FilesystemUIResources.AnalysingProjectMsg, info.ProjectName);
                        
                        // This build output path drives the rebuild check, and its timestamp is
                        // the one recorded after a success.
                        string projectOutputFilePath = CodeToolUtil.GetProjectOutputFilePath(info);
                        string uniqueKeyForFxCopRun = info.UniqueName;

                        // A project whose output needs a rebuild is not analysed. It gets an entry
                        // asking for a valid output and the loop moves on; the finally block still
                        // reports its progress.
                        if (CodeToolUtil.IfProjectBuildRequired(projectOutputFilePath, info.LastModified))
                        {
                            lstOperationData.Add(new SubOperationData(String.Empty) { Severity = Severity.OK, Message = string.Format(FilesystemUIResources.CodeAnalysisMsg, configData.ToolName), Problem = FilesystemUIResources.ProjectOutputFileNotValdMsg, Reason = string.Format(FilesystemUIResources.ProjectOutputFileNotValidError, info.ProjectName) });
                            continue;
                        }

                        // Returns false when successfulRuns already matches the current output. An
                        // unchanged project then produces neither a run nor an entry.
                        if (CodeToolUtil.IfAnalysisRequired(projectOutputFilePath, successfulRuns, uniqueKeyForFxCopRun))
                        {
							CodeToolUtil.OutputBuffer consoleBuffer = new CodeToolUtil.OutputBuffer();
							CodeToolUtil.OutputBuffer consoleErrorBuffer = new CodeToolUtil.OutputBuffer();

                            // Removes the .fxcop, .xml and console log files left by an earlier
                            // run, so IfAnalysisSucceed and GetLogFilePath only see files from
                            // this run.
                            ClearFxCopLogs(info);

                            Process proc = CreateFxCopProcess(configData, info.FullPath, GetArguments(configData, info));

                            // The handlers are attached before Start, and the asynchronous reads
                            // begin after it. Draining both streams into buffers keeps the child
                            // from blocking on a full pipe while WaitForExit waits.
                            proc.OutputDataReceived += consoleBuffer.ReadHandler;
                            proc.ErrorDataReceived += consoleErrorBuffer.ReadHandler;

							proc.Start();

							proc.BeginOutputReadLine();
							proc.BeginErrorReadLine();

							proc.WaitForExit();

							// The || short-circuits, so IfAnalysisSucceed runs only when the exit
							// code is 0. That call is also the one that records the success
							// timestamp.
							if (proc.ExitCode != 0 || !IfAnalysisSucceed(info, successfulRuns))
							{
								// The console log is written only for failed runs, with standard
								// output and standard error separated by an empty line.
								System.IO.StreamWriter consoleOut = System.IO.File.CreateText(System.IO.Path.Combine(info.FullPath, GetConsoleLogFileName(info.OutFileName)));

								consoleOut.Write(consoleBuffer.Buffer);
								consoleOut.WriteLine(string.Empty);
								consoleOut.Write(consoleErrorBuffer.Buffer);

								consoleOut.Close();

								// Data carries the XML that OpenOutputFile later reads. Passing
								// whether the exit code was 0 lets GetLogFilePath choose between
								// the FxCop report and the console log.
								lstOperationData.Add(new SubOperationData(String.Empty) { Severity = Severity.OK, Message = string.Format(FilesystemUIResources.CodeAnalysisMsg, configData.ToolName), 
									Problem = string.Format(FilesystemUIResources.ProjectFailedAnalysisError, info.ProjectName, configData.ToolName), Data = GetXMLData(info, proc.ExitCode == 0),
									Reason = GetProblemText(consoleBuffer.Buffer)
								});
								continue;
							}

						    // Records the output's timestamp under the project's key, so later
						    // Execute calls skip the project until its output changes.
						    CodeToolUtil.AddSuccessRun(projectOutputFilePath, successfulRuns, uniqueKeyForFxCopRun);
                        }
                    }
                    finally
                    {
                        // Runs for every project, including skipped and failed ones, so progress
                        // always advances by workPerEle per project. An escaping exception still
                        // propagates after this and ends the loop.
                        RTCTrace.Msg(TraceLevel.Info, "Finished Running FxCop on project: " + info.ProjectName);
                        monitor.Worked(workPerEle); 
                    }
                }
            }

            // An empty list becomes null, so callers see null both when no project was analysed
            // and when every analysed project succeeded.
            return lstOperationData.Count > 0 ? lstOperationData : null;
        }

        /// <summary>
        /// Gets all the projects to be analyzed by fxcop.
        /// Gets all the msn env projects from configData effected projects.
        /// </summary>
        private static ProjectInfo[] getEffectedProjects(FxCopConfigData configData)
        {
            // With no projects configured this returns null, which Execute treats like an empty
            // array.
            if (configData.EffectedProjects == null)
                return null;

            List<string> exProjects = configData.GetExcludedProjects();

            // Without an exclusion list the configured array itself is returned, not a filtered
            // copy.
            if (exProjects == null)
                return configData.EffectedProjects;

			List<ProjectInfo> validProjects = new List<ProjectInfo>();

			foreach (ProjectInfo projectinfo in configData.EffectedProjects)
			{
				// List.Contains compares whole project names with ordinal string equality, so
				// matching is exact and case-sensitive.
				if (!exProjects.Contains(projectinfo.ProjectName))
				{
					validProjects.Add(projectinfo);
				}
			}

            return validProjects.ToArray();
        }
        /// <summary>
        /// Indicates whether tool path is valid or not
        /// </summary>
        public bool IsToolPathValid(ToolConfigData configData)
        {
            // A configuration of any other type is rejected before its tool path is resolved.
            return (configData is FxCopConfigData) && CodeToolUtil.IsValidFile(GetFxCopPath((FxCopConfigData)configData));
        }

        /// <summary>
        /// Returns the operationdata when the tool is not found.
        /// </summary>
        public SubOperationData RaiseToolNotFound(ToolConfigData configData)
        {
            SubOperationData opData = new SubOperationData(String.Empty);
            opData.Message = FilesystemUIResources.AnalysisErrorMsg;
            // The message is formatted with the tool name, tool id and tool home, in that order.
            opData.Problem = string.Format(FilesystemUIResources.AnalysisToolNotFoundMsg, configData.ToolName, configData.ToolID, configData.ToolHome);

            RTCTrace.Msg(TraceLevel.Error, "FxCop command not found");

            return opData;
        }
        
        public string ToolID
        {
            get { return ToolFxCop.TOOL_ID; }
        }

        /// <summary>
        /// Gets the ConfigData for this tool.
        /// </summary>
        public ToolConfigData GetToolData(bool overrulable, string toolDataXML)
        {
            return new FxCopConfigData(overrulable, toolDataXML);
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Gets the FxCop Problem message from fxcop output.
        /// </summary>
        private static string GetProblemText(string outputBuffer)
        {
            if (outputBuffer != null)
            {
                // Counts the nonempty CRLF-separated lines of the console output; five printed
                // lines, for example, give a header formatted with 5. A null buffer gives the
                // generic header instead.
                string[] lines = outputBuffer.Split(new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
                return string.Format(FilesystemUIResources.FxCopAnalysisErrorMsgHeader, lines.Length);
            }
            return FilesystemUIResources.AnalysisErrorMsgGenericHeader;
        }

        /// <summary>
        /// Deletes any pre-existing logfiles.
        /// </summary>
        private static void ClearFxCopLogs(ProjectInfo info)
        {
            // Example: with OutFileName "App.dll" in directory D, this removes D\App.dll.xml,
            // D\App.dll.fxcop and D\App.dll.fxcop.console.log when they exist.
            string logFile = System.IO.Path.Combine(info.FullPath, GetLogFileName(info.OutFileName));

            if (System.IO.File.Exists(logFile))
                System.IO.File.Delete(logFile);

            string outFile = System.IO.Path.Combine(info.FullPath, GetOutPutFileName(info.OutFileName));

            if (System.IO.File.Exists(outFile))
                System.IO.File.Delete(outFile);

            string conFile = System.IO.Path.Combine(info.FullPath, GetConsoleLogFileName(info.OutFileName));

            if (System.IO.File.Exists(conFile))
                System.IO.File.Delete(conFile);
        }

        /// <summary>
        /// Return true if FxCop analysis was succeed.
        /// </summary>
        private static bool IfAnalysisSucceed(ProjectInfo info, IDictionary<string, long> successMap)
        {
            string logFilePath = System.IO.Path.Combine(info.FullPath, GetLogFileName(info.OutFileName));

            // A valid log that contains a breaking-category fix means failure, and nothing is
            // recorded. A missing log counts as success.
            if (CodeToolUtil.IsValidFile(logFilePath) && System.IO.File.ReadAllText(logFilePath).Contains(FxCopError))
            {
                return false;
            }

            if (successMap.ContainsKey(info.UniqueName))
                successMap.Remove(info.UniqueName);

            // Stores the UTC ticks of the build output's last write under the project's unique
            // name, replacing any older entry.
            successMap[info.UniqueName] = System.IO.File.GetLastWriteTimeUtc(CodeToolUtil.GetProjectOutputFilePath(info)).Ticks;
            return true;
        }

        private static Process CreateFxCopProcess (FxCopConfigData configData, string workingDirectory, string arguments)
        {
            // Shell execution is off so that both output streams can be redirected, and no console
            // window is shown.
            return new Process()
                       {
                           StartInfo =
                               {
                                   WorkingDirectory = workingDirectory,
                                   FileName = GetFxCopPath(configData),
                                   Arguments = arguments,
                                   CreateNoWindow = true,
                                   UseShellExecute = false,
                                   RedirectStandardOutput = true,
                                   RedirectStandardError = true
                               }
                       };
        }

        /// <summary>
        /// Gets the Args to be passed to FXcop.exe
        /// </summary>
        private static string GetArguments(FxCopConfigData configData, ProjectInfo pData)
        {
            if (!string.IsNullOrEmpty(configData.Arguments))
                return string.Format(@"/f:""{0}"" /o:""{1}"" /o:""{2}"" {3} /searchgac /c /s /q",
                    pData.OutFileName, GetOutPutFileName(pData.OutFileName), GetLogFileName(pData.OutFileName), configData.Arguments);
            else
                return string.Format(@"/f:""{0}"" /o:""{1}"" /o:""{2}"" /searchgac /c /s /q",
                    pData.OutFileName, GetOutPutFileName(pData.OutFileName), GetLogFileName(pData.OutFileName));
        }

        /// <summary>
        /// Coverted to the filename that will be used by FxCop to save the Xml file.
        /// </summary>
        private static string GetOutPutFileName(string name)
        {
            return name + ".fxcop";
        }

        /// <summary>
        /// Converts the filename to the filename that will be used by FxCop to save the Xml log file.
        /// </summary>
        private static string GetLogFileName(string name)
        {
            return name + ".xml";
        }

        private static string GetConsoleLogFileName(string name)
        {
            return name + ".fxcop.console.log";
        }

        /// <summary>
        /// Gets the path to Fxcop.exe
        /// </summary>
        private static string GetFxCopPath(FxCopConfigData configData)
        {
            try
            {
                // Combines ToolHome with the configured command. Invalid path characters in
                // ToolHome are traced and give null instead of an exception.
                return CodeToolUtil.GetToolHomePath(configData.ToolHome, configData.Command);
            }
            catch (ArgumentException)
            {
                RTCTrace.Msg(TraceLevel.Error, string.Format("The FXCOP_HOME path : {0} has invalid path characters", configData.ToolHome));
                return null;
            }
        }

        /// <summary>
        /// Builds a single-element document such as &lt;fxcop_analysys_failed_error
        /// projectname="..." projectpath="..." outputfilepath="..."/&gt; and returns its markup.
        /// </summary>
        private string GetXMLData(ProjectInfo info, bool isCmdRunOk)
        {
            XmlDocument xmlFile = new XmlDocument();
            XmlElement tElement = xmlFile.CreateElement(FXCOP_PROBLEM_ID);
            XmlAttribute tAttribute = xmlFile.CreateAttribute(ProjectNameAttribute);
            tAttribute.Value = info.ProjectName;
            tElement.Attributes.Append(tAttribute);

            tAttribute = xmlFile.CreateAttribute(ProjectPathAttribute);
            tAttribute.Value = info.ProjectPath;
            tElement.Attributes.Append(tAttribute);

            tAttribute = xmlFile.CreateAttribute(OutputfilePathAttribute);
            tAttribute.Value = GetLogFilePath(info, isCmdRunOk);
            tElement.Attributes.Append(tAttribute);
            
            xmlFile.AppendChild(tElement);
            return xmlFile.InnerXml;
        }

        /// <summary>
        /// Returns the log file path which can be used by the service to open the result after an error.
        /// </summary>
        private static string GetLogFilePath(ProjectInfo info, bool isCmdRunOk)
        {
            // Uses the .fxcop report only when it exists and FxCop exited with 0. Otherwise it
            // falls back to the console log written by Execute, and returns null when neither file
            // exists.
            string path = System.IO.Path.Combine(info.FullPath, GetOutPutFileName(info.OutFileName));
            if (!System.IO.File.Exists(path) || !isCmdRunOk)
            {
                path = System.IO.Path.Combine(info.FullPath, GetConsoleLogFileName(info.OutFileName));
                if (!System.IO.File.Exists(path))
                    path = null;
            }

            return path;
        }

        #endregion
    }
}
