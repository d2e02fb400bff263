/*
 * Execute runs the tool's command in the test file's folder, collects its output into buffers and,
 * on a non-zero exit, returns one SubOperationData. Its Data holds XML from GetXMLData: an element
 * named by the tool's problem id whose attribute carries the results file path. The constructor
 * subscribes NewActionAdvises to the default mediator. When an advice arrives whose data has this
 * tool's problem id, that handler adds an open-log action, and OpenOutputFile reads the path back
 * from the same attribute. Subclasses supply the arguments, the output file name, the problem id
 * and the problem text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
    /// The shared run of a unit test tool: the tool's command (in its home) runs once on the
    /// configured test file with the arguments the tool builds; a non-zero exit gives one advice
    /// whose problem text the tool reads from the console output and whose data names the
    /// results file, which the advice's open-log action opens.
    /// </summary>
    public abstract class AbstractUnitTestTool : ICodeTool
    {
        /// <summary>
        /// The attribute name is shared by GetXMLData, which writes it, and OpenOutputFile, which
        /// reads it back, so both must use this constant.
        /// </summary>
        private const string OutputfilePathAttribute = "outputfilepath";

        protected AbstractUnitTestTool()
        {
            // Every instance subscribes to the static default mediator when it is constructed.
            TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += NewActionAdvises;
        }

        public abstract string ToolID { get; }

        public abstract ToolConfigData GetToolData(bool overrulable, string toolDataXML);

        protected abstract string GetArguments(AbstractUnitTestToolConfigData configData);

        protected abstract string GetOutPutFileName(AbstractUnitTestToolConfigData configData);

        protected abstract string GetAdviseProblemID();

        protected abstract string GetProblemText(AbstractUnitTestToolConfigData configData, string outputBuffer);

        /// <summary>The test file of the config, with a ${VAR} value read from the environment.</summary>
        protected string GetTestFilePath(AbstractUnitTestToolConfigData configData)
        {
            // An empty test file gives null, and Execute then runs in the current directory.
            return string.IsNullOrEmpty(configData.TestFile) ? null : CodeToolUtil.GetArguments(configData.TestFile);
        }

        public List<SubOperationData> Execute(ToolConfigData toolConfigData, IProgressMonitor monitor)
        {
            AbstractUnitTestToolConfigData configData = toolConfigData as AbstractUnitTestToolConfigData;
            // Capacity 1, because at most one failure entry is ever added.
            List<SubOperationData> lstOperationData = new List<SubOperationData>(1);
            // One unit of work. The monitor used from here on is the one BeginWork returns.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemUIResources.RunningCodeAnalysisToolMsg, configData.ToolName), 1);
            try
            {
                CodeToolUtil.OutputBuffer consoleBuffer = new CodeToolUtil.OutputBuffer();
                CodeToolUtil.OutputBuffer consoleErrorBuffer = new CodeToolUtil.OutputBuffer();
                string testFile = GetTestFilePath(configData);
                // UseShellExecute must be false for stdout and stderr to be redirected. The
                // working directory is the test file's folder, so "tests\a.dll" run from C:\w
                // starts in C:\w\tests.
                Process proc = new Process()
                {
                    StartInfo =
                    {
                        WorkingDirectory = string.IsNullOrEmpty(testFile) ? Environment.CurrentDirectory : Path.GetDirectoryName(Path.GetFullPath(testFile)),
                        FileName = GetToolPath(configData),
                        Arguments = GetArguments(configData),
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true
                    }
                };
                // Handlers are attached before Start, and the asynchronous line reads begin after
                // it, so no output is missed and neither pipe fills up while the tool waits.
                proc.OutputDataReceived += consoleBuffer.ReadHandler;
                proc.ErrorDataReceived += consoleErrorBuffer.ReadHandler;
                proc.Start();
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();
                // The parameterless WaitForExit also waits for the redirected streams to reach
                // their end, so the buffers are complete when ExitCode is read.
                proc.WaitForExit();

                // A zero exit adds nothing, so Execute returns null.
                if (proc.ExitCode != 0)
                {
                    lstOperationData.Add(new SubOperationData(string.Empty)
                    {
                        Severity = Severity.OK,
                        Message = string.Format(FilesystemUIResources.UnitTestRunFailedErrorMessage, configData.ToolName),
                        Problem = GetProblemText(configData, consoleBuffer.Buffer),
                        Data = GetXMLData(GetOutPutFileName(configData))
                    });
                }
            }
            finally
            {
                // Worked(1) runs in finally, so the monitor advances even when the process cannot
                // start.
                monitor.Worked(1);
            }
            // Callers get null, never an empty list, when the run did not fail.
            return lstOperationData.Count > 0 ? lstOperationData : null;
        }

        public bool IsToolPathValid(ToolConfigData configData)
        {
            // Other config types give false before the cast is reached.
            return (configData is AbstractUnitTestToolConfigData) && CodeToolUtil.IsValidFile(GetToolPath((AbstractUnitTestToolConfigData)configData));
        }

        public SubOperationData RaiseToolNotFound(ToolConfigData configData)
        {
            SubOperationData opData = new SubOperationData(string.Empty);
            opData.Message = FilesystemUIResources.AnalysisErrorMsg;
            opData.Problem = string.Format(FilesystemUIResources.AnalysisToolNotFoundMsg, configData.ToolName, configData.ToolID, configData.ToolHome);
            RTCTrace.Msg(TraceLevel.Error, "Unit test tool command not found");
            return opData;
        }

        private static string GetToolPath(AbstractUnitTestToolConfigData configData)
        {
            try
            {
                // An invalid home path throws ArgumentException. That is traced, and the path
                // becomes null.
                return CodeToolUtil.GetToolHomePath(configData.ToolHome, configData.Command);
            }
            catch (ArgumentException)
            {
                RTCTrace.Msg(TraceLevel.Error, string.Format("The unit test tool path : {0} has invalid path characters", configData.ToolHome));
                return null;
            }
        }

        private string GetXMLData(string outputFile)
        {
            XmlDocument xmlFile = new XmlDocument();
            // The element name is this tool's problem id, which is what NewActionAdvises compares
            // against through GetAdviceProblemId.
            XmlElement tElement = xmlFile.CreateElement(GetAdviseProblemID());
            XmlAttribute tAttribute = xmlFile.CreateAttribute(OutputfilePathAttribute);
            // A results file that does not exist leaves the attribute without a path, so the open
            // action has nothing to open.
            tAttribute.Value = File.Exists(outputFile) ? outputFile : null;
            tElement.Attributes.Append(tAttribute);
            xmlFile.AppendChild(tElement);
            return xmlFile.InnerXml;
        }

        private void NewActionAdvises(object sender, AdviseActionEventArgs e)
        {
            // Only advice carrying this tool's problem id gets the open-log action; advice from
            // other tools is left untouched.
            if (GetAdviseProblemID().Equals(CodeToolUtil.GetAdviceProblemId(e.Data)))
            {
                e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResources.OpenLogFileAction, new AdviseAction(OpenOutputFile)));
            }
        }

        private static void OpenOutputFile(string repositoryurl, string xmldata)
        {
            string filePath;
            // A missing attribute leaves filePath null, and nothing happens.
            CodeToolUtil.GetActionData(xmldata).TryGetValue(OutputfilePathAttribute, out filePath);
            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    // Process.Start with a file path opens it with the program associated with its
                    // type.
                    Process.Start(filePath);
                }
                catch (Exception exception)
                {
                    // Failures are shown in a dialog and traced as warnings, not rethrown.
                    MessageDetails msgDetails = new MessageDetails(FilesystemUIResources.ErrorOpeningLogFile, FilesystemUIResources.ErrorOpeningLogFile_MessageId, FilesystemUIResources.ErrorOpeningLogFile_UserAction, FilesystemUIResources.ErrorOpeningLogFile_UserExplanation);
                    MessageDialog.Error(null, FilesystemUIResources.OpenFileTitle, msgDetails);
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Unable to open the test results file {0}", filePath));
                    RTCTrace.Msg(TraceLevel.Warning, exception.Message);
                }
            }
        }
    }
}
