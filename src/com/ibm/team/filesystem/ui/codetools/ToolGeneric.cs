/*
 * Runs a user-configured command-line analysis tool over each selected project and reports failed
 * runs as SubOperationData entries. Execute filters the projects and skips those that need a
 * rebuild or are unchanged since the last recorded success. For the rest it clears old logs,
 * starts the command with redirected output and waits for it. Only a nonzero exit code counts as
 * failure; the console output is then saved, and the failure's XML data points at the tool's
 * result file or the console log. The configured arguments are a template in which ${0} and ${1}
 * become the project's output file name, and the text after "${1}." is kept in a field as the
 * result file's extension for later naming calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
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
    /// Generic Analysis Tool
    /// </summary>
    public class ToolGeneric : ICodeTool
    {
        #region Static Constants

				/// <summary>
				/// Created once on first use of the type; the private constructor keeps it the only
				/// instance, so the advice handler is subscribed once and successfulRuns persists
				/// between runs.
				/// </summary>
				public static ToolGeneric DefaultInstance = new ToolGeneric();

        public const string TOOL_ID = "com.ibm.team.scm.vsclient.generic";

        /// <summary>
        /// Serves both as the root element name of the XML from GetXMLData and as the problem id
        /// that NewActionAdvises matches.
        /// </summary>
        private const string GENERIC_TOOL_PROBLEM_ID = "generic_tool_analysys_failed_error";

        private const string ProjectNameAttribute = "projectname";

        private const string ProjectPathAttribute = "projectpath";

        /// <summary>
        /// OpenOutputFile reads the path back under this key, so GetXMLData must write it under the
        /// same name.
        /// </summary>
        private const string OutputfilePathAttribute = "outputfilepath";

        #endregion
        #region Private Members

        /// <summary>
        /// Maps a project's UniqueName to the recorded timestamp of its build output after a
        /// successful run. CodeToolUtil.IfAnalysisRequired is given this map to skip unchanged
        /// projects.
        /// </summary>
        private readonly IDictionary<string, long> successfulRuns;

        /// <summary>
        /// Extension of the tool's result file, set in Execute from the configured arguments.
        /// GetLogFileName, and through it ClearLogs and GetLogFilePath, read this field, so the
        /// instance carries state from one run into the next.
        /// </summary>
        private string outFileExt;

        #endregion

        #region Constructors

        private ToolGeneric()
        {
            successfulRuns = new Dictionary<string, long>(1);
            TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += NewActionAdvises;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only advice whose problem id equals GENERIC_TOOL_PROBLEM_ID gets the open-log action;
        /// all other advice is left unchanged.
        /// </summary>
        private static void NewActionAdvises(object sender, AdviseActionEventArgs e)
        {
            string adviseProblemId = CodeToolUtil.GetAdviceProblemId(e.Data);

            if (GENERIC_TOOL_PROBLEM_ID.Equals(adviseProblemId))
            {
                e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResources.OpenLogFileAction, new AdviseAction (OpenOutputFile)));
            }
        }

        /// <summary>
        /// xmldata is the markup from GetXMLData, and repositoryurl is not read. A missing or empty
        /// path opens nothing.
        /// </summary>
        private static void OpenOutputFile(String repositoryurl, String xmldata) 
        {
            string filePath;
            CodeToolUtil.GetActionData(xmldata).TryGetValue(OutputfilePathAttribute, out filePath);

            if (!string.IsNullOrEmpty(filePath))
            {
                // Open failures are shown in an error dialog and traced at warning level, not
                // rethrown.
                try
                {
                    Process.Start(filePath);
                }
                catch (Exception exception)
                {
                    MessageDetails msgDetails = new MessageDetails (FilesystemUIResources.ErrorOpeningLogFile, FilesystemUIResources.ErrorOpeningLogFile_MessageId, FilesystemUIResources.ErrorOpeningLogFile_UserAction, FilesystemUIResources.ErrorOpeningLogFile_UserExplanation);
                    MessageDialog.Error(null, FilesystemUIResources.OpenFileTitle, msgDetails);

                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Unable to open the log file {0}", filePath));
                    RTCTrace.Msg(TraceLevel.Warning, exception.Message);
                }
            }
        }

        #endregion

        #region Implementation of ICodeTool

        public List<SubOperationData> Execute(ToolConfigData toolConfigData, IProgressMonitor monitor)
        {
            // toolConfigData must be a GenericConfigData; the as-cast yields null otherwise, and
            // getEffectedProjects dereferences it.
            GenericConfigData configData = toolConfigData as GenericConfigData;
            ProjectInfo[] effectedProjects = getEffectedProjects(configData);
            List<SubOperationData> lstOperationData = new List<SubOperationData>(1);

            if ((effectedProjects != null) && (effectedProjects.Length > 0))
            {
                // 25 progress units per project, so the total is 25 times the number of selected
                // projects.
                int workPerEle = 25;

                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemUIResources.RunningCodeAnalysisToolMsg, configData.ToolName), workPerEle * effectedProjects.Length);

                foreach (ProjectInfo info in effectedProjects)
                {
                    try
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Running Analysis on project: " + info.ProjectName);
                        monitor.Subtask = string.Format(FilesystemUIResources.AnalysingProjectMsg, info.ProjectName);

                        string projectOutputFilePath = CodeToolUtil.GetProjectOutputFilePath(info);
                        string uniqueKeyForCmdRun = info.UniqueName;

                        // A project whose output needs a rebuild gets an entry asking for a valid
                        // output and is not analysed.
                        if (CodeToolUtil.IfProjectBuildRequired(projectOutputFilePath, info.LastModified))
                        {
                            lstOperationData.Add(new SubOperationData(String.Empty) { Severity = Severity.OK, Message = string.Format(FilesystemUIResources.CodeAnalysisMsg, configData.ToolName), Problem = FilesystemUIResources.ProjectOutputFileNotValdMsg, Reason = string.Format(FilesystemUIResources.ProjectOutputFileNotValidError, info.ProjectName) });
                            continue;
                        }

                        // False when the recorded timestamp still matches the output, so unchanged
                        // projects produce no run and no entry.
                        if (CodeToolUtil.IfAnalysisRequired(projectOutputFilePath, successfulRuns, uniqueKeyForCmdRun))
                        {
							CodeToolUtil.OutputBuffer consoleBuffer = new CodeToolUtil.OutputBuffer();
							CodeToolUtil.OutputBuffer consoleErrorBuffer = new CodeToolUtil.OutputBuffer();

                            ClearLogs(info);
                            // Must be set before a failure reaches GetXMLData, because
                            // GetLogFilePath builds the result file name from this extension.
                            outFileExt = GetOutFileExtension(configData.Arguments);

                            // GetArguments fills the project's output name into the configured
                            // template before the process is created.
                            Process proc = CreateProcess(configData, info.FullPath, GetArguments(configData, info));

                            // Both streams are read asynchronously into buffers after Start, so
                            // the child cannot block on a full pipe while WaitForExit waits.
                            proc.OutputDataReceived += consoleBuffer.ReadHandler;
                            proc.ErrorDataReceived += consoleErrorBuffer.ReadHandler;

							proc.Start();

							proc.BeginOutputReadLine();
							proc.BeginErrorReadLine();

							proc.WaitForExit();
							
							// Unlike FxCop, only the exit code decides failure; no output file is
							// inspected.
							if (proc.ExitCode != 0)
							{
								// On failure, stdout and stderr are saved to
								// "<OutFileName>.custom.tool.console.log", separated by an empty
								// line.
								System.IO.StreamWriter consoleOut = System.IO.File.CreateText(System.IO.Path.Combine(info.FullPath, GetConsoleLogFileName(info.OutFileName)));

								consoleOut.Write(consoleBuffer.Buffer);
								consoleOut.WriteLine(string.Empty);
								consoleOut.Write(consoleErrorBuffer.Buffer);

								consoleOut.Close();

								// Data holds the XML with the file path that the open-log action
								// later opens.
								lstOperationData.Add(new SubOperationData(String.Empty) { Severity = Severity.OK, Message = string.Format(FilesystemUIResources.CodeAnalysisMsg, configData.ToolName), 
									Problem = string.Format(FilesystemUIResources.ProjectFailedAnalysisError, info.ProjectName, configData.ToolName), Data = GetXMLData(info),
									Reason = GetProblemText(consoleBuffer.Buffer)
								});
								continue;
							}

						    // Records the output's timestamp so that later runs skip the project
						    // until its output changes.
						    CodeToolUtil.AddSuccessRun(projectOutputFilePath, successfulRuns, uniqueKeyForCmdRun);
                        }
                    }
                    finally
                    {
                        // Runs for skipped and failed projects too, so progress always advances
                        // per project; an escaping exception still ends the loop.
                        RTCTrace.Msg(TraceLevel.Info, "Finished Analysing the project: " + info.ProjectName);
                        monitor.Worked(workPerEle); 
                    }
                }
            }

            // An empty list becomes null, meaning nothing to report.
            return lstOperationData.Count > 0 ? lstOperationData : null;
        }

        /// <summary>
        /// Gets all the projects to be analyzed.
        /// Gets all the msn env projects from configData effected projects.
        /// </summary>
        private static ProjectInfo[] getEffectedProjects(GenericConfigData configData)
        {
            // Returns null when no projects are configured, and the configured array itself when
            // no exclusion list exists.
            if (configData.EffectedProjects == null)
                return null;

            List<string> exProjects = configData.GetExcludedProjects();

            if (exProjects == null)
                return configData.EffectedProjects;

			List<ProjectInfo> validProjects = new List<ProjectInfo>();

			foreach (ProjectInfo projectinfo in configData.EffectedProjects)
			{
				// Exclusion matches whole project names exactly, using case-sensitive string
				// equality.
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
            // A configuration of another type is rejected before its path is resolved.
            return (configData is GenericConfigData) && CodeToolUtil.IsValidFile(GetToolPath((GenericConfigData)configData));
        }

        /// <summary>
        /// Returns the operationdata when the tool is not found.
        /// </summary>
        public SubOperationData RaiseToolNotFound(ToolConfigData configData)
        {
            SubOperationData opData = new SubOperationData(String.Empty);
            opData.Message = FilesystemUIResources.AnalysisErrorMsg;
            // Formatted with the tool name, id and home directory, in that order.
            opData.Problem = string.Format(FilesystemUIResources.AnalysisToolNotFoundMsg, configData.ToolName, configData.ToolID, configData.ToolHome);           

            RTCTrace.Msg(TraceLevel.Error, "Analysis tool command not found");
            return opData;
        }
                
        public string ToolID
        {
            get { return ToolGeneric.TOOL_ID; }
        }

        public ToolConfigData GetToolData(bool overrulable, string toolDataXML)
        {
            return new GenericConfigData(overrulable, toolDataXML);
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Returns the extension of the generated result file.
        /// </summary>
        private static string GetOutFileExtension(string arguments)
        {
            // Examples: "/c ${0} /f ${1}.results.txt" gives "results.txt", "${1}.log -v" gives
            // "log", and "${1}. x" gives null because nothing precedes the space. Only the first
            // occurrence is used.
            if (!string.IsNullOrEmpty(arguments) && arguments.Contains("${1}."))
            {
                //Arguments : /c ${0} /f ${1}.results.txt and hence +5 for getting the extension
                int startPosition = arguments.IndexOf("${1}.") + 5;

                StringBuilder builder = new StringBuilder();

                // Copies characters until the next space or the end of the string, so an extension
                // cannot contain a space.
                for (; startPosition < arguments.Length && arguments[startPosition] != ' '; startPosition++)
                {
                    builder.Append(arguments[startPosition]);
                }

                if (builder.Length > 0)
                    return builder.ToString();
            }            

            return null;
        }

        private static string GetToolPath(GenericConfigData configData)
        {
            try
            {
                // Invalid path characters in ToolHome are traced and give null rather than an
                // exception.
                return CodeToolUtil.GetToolHomePath(configData.ToolHome, configData.Command);
            }
            catch (ArgumentException)
            {
                RTCTrace.Msg(TraceLevel.Error, string.Format("The CUSTOM_TOOL path : {0} has invalid path characters", configData.ToolHome));
                return null;
            }
        }

        /// <summary>
        /// The result file is deleted only when an extension is currently known; the console log is
        /// always checked.
        /// </summary>
        private void ClearLogs(ProjectInfo info)
        {			
			string logFileName = GetLogFileName(info.OutFileName);

			if (!string.IsNullOrEmpty(logFileName))
			{
				string logFile = System.IO.Path.Combine(info.FullPath, logFileName);

				if (System.IO.File.Exists(logFile))
					System.IO.File.Delete(logFile);
			}
			
            string conFile = System.IO.Path.Combine(info.FullPath, GetConsoleLogFileName(info.OutFileName));

            if (System.IO.File.Exists(conFile))
                System.IO.File.Delete(conFile);
        }

        /// <summary>
        /// Example: "App.dll" with extension "results.txt" gives "App.dll.results.txt", the same
        /// name that ProcessArguments produces from "${1}.results.txt". With no extension this
        /// returns null.
        /// </summary>
        private string GetLogFileName(string name)
        {
			if (!string.IsNullOrEmpty(outFileExt))
			{
				return name + "." + outFileExt;
			}
			return null;
        }

        private static Process CreateProcess(GenericConfigData configData, string workingDirectory, string arguments)
        {
            // Shell execution is off so that the output streams can be redirected, and no window
            // is shown.
            return new Process()
                       {
                           StartInfo =
                               {
                                   WorkingDirectory = workingDirectory,
                                   FileName = GetToolPath(configData),
                                   Arguments = arguments,
                                   CreateNoWindow = true,
                                   UseShellExecute = false,
                                   RedirectStandardOutput = true,
                                   RedirectStandardError = true
                               }
                       }
                       ;
        }

        /// <summary>
        /// Gets the Args to be passed to the custom analysis tool
        /// </summary>
        private static string GetArguments(GenericConfigData configData, ProjectInfo pData)
        {
            // With no configured arguments the tool is started with none.
            if (!string.IsNullOrEmpty(configData.Arguments))
                return ProcessArguments(configData.Arguments, pData.OutFileName);

            return string.Empty;
        }

        /// <summary>
        /// Both placeholders receive the same value. Example: "/c ${0} /f ${1}.out" with "App.dll"
        /// becomes "/c App.dll /f App.dll.out".
        /// </summary>
        private static string ProcessArguments(string arguments, string name)
        {
            arguments = arguments.Replace("${0}", name);
            return arguments.Replace("${1}", name);
        }

        /// <summary>
        /// Gets the Analysis Problem message
        /// </summary>
        private static string GetProblemText(string outputBuffer)
        {        
            // Returns the generic header whatever the console output contains.
            return FilesystemUIResources.AnalysisErrorMsgGenericHeader;
        }

        private static string GetConsoleLogFileName(string name) 
        {
            return name + ".custom.tool.console.log";
        }

        /// <summary>
        /// Builds one element named by GENERIC_TOOL_PROBLEM_ID with the project name, project path
        /// and log path as attributes, and returns its markup.
        /// </summary>
        private string GetXMLData(ProjectInfo info)
        {
            XmlDocument xmlFile = new XmlDocument();
            XmlElement tElement = xmlFile.CreateElement(GENERIC_TOOL_PROBLEM_ID);
            XmlAttribute tAttribute = xmlFile.CreateAttribute(ProjectNameAttribute);
            tAttribute.Value = info.ProjectName;
            tElement.Attributes.Append(tAttribute);

            tAttribute = xmlFile.CreateAttribute(ProjectPathAttribute);
            tAttribute.Value = info.ProjectPath;
            tElement.Attributes.Append(tAttribute);

            tAttribute = xmlFile.CreateAttribute(OutputfilePathAttribute);
            tAttribute.Value = GetLogFilePath(info);
            tElement.Attributes.Append(tAttribute);
            
            xmlFile.AppendChild(tElement);
            return xmlFile.InnerXml;
        }

        /// <summary>
        /// Returns the path to the result/log file path which can be used by the service to open the result after an error.
        /// </summary>
        private string GetLogFilePath(ProjectInfo info)
        {
            // path stays null when no extension is known. File.Exists(null) returns false, so that
            // case falls through to the console log.
            string path = null;
            string logFileName = GetLogFileName(info.OutFileName);

			if (!string.IsNullOrEmpty(logFileName))
			{
				path = System.IO.Path.Combine(info.FullPath, logFileName);
			}

			if (!File.Exists(path))
            {
                path = System.IO.Path.Combine(info.FullPath, GetConsoleLogFileName(info.OutFileName));
                // Returns null when neither the result file nor the console log exists.
                if (!System.IO.File.Exists(path))
                    path = null;
            }

            return path;
        }

        #endregion
    }
}
