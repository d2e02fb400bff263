/*
 * Supplies the MSTest-specific overrides of AbstractUnitTestTool: its tool id, configuration type,
 * command arguments, results file name, advice problem id and failure text. GetArguments appends
 * the configured test metadata file and a fresh .trx results path, which GetOutPutFileName then
 * returns. Arguments must therefore be built before the output name is requested for a run. The
 * failure text quotes up to 24 console lines after MSTest's "Starting execution..." line.
 */
using System;
using System.Text;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.filesystem.ui.codetools
{
    public class ToolMSTest : AbstractUnitTestTool
    {
        #region Private Constants

        public static ToolMSTest DefaultInstance = new ToolMSTest();

        private const string TOOL_ID = "com.ibm.team.scm.vsclient.mstest";

        private const string TOOL_NAME = "Microsoft MSTest";

        private const string TOOL_CMD = "mstest.exe";

        private const string MSTEST_PROBLEM_ID = "mstest_run_failed_error";

        #endregion

        #region Private Members

        /// <summary>
        /// Path of the .trx file for the latest run. It is null until GetArguments first runs and
        /// is replaced on every call.
        /// </summary>
        private string testResultsFile;

        #endregion

        #region Constructors

        private ToolMSTest()
        {
        }

        #endregion

        #region Protected methods

        /// <summary> Function to get Arguments to the Test Tool </summary>
        /// <param name="configData">tool Config Data</param>
        /// <returns>The Arguments to the Test Tool</returns>
        protected override string GetArguments(AbstractUnitTestToolConfigData configData)
        {            
            // Example: arguments "/unique" with metadata "t.vsmdi" give /unique
            // /testmetadata:"t.vsmdi" /resultsfile:"<temp>.trx". Each appended switch starts with
            // a space.
            string arguments = configData.Arguments;
            string testFilePath = GetTestFilePath(configData);

            StringBuilder toolArguments = new StringBuilder();

            if (!string.IsNullOrEmpty(arguments))
            {
                toolArguments.Append(arguments);
            }

            if (!string.IsNullOrEmpty(testFilePath))
            {
                toolArguments.Append(String.Format(@" /testmetadata:""{0}""", testFilePath));
            }

            // Every call picks a new results path, so each run writes to its own file.
            CreateTestResultsFile();

            toolArguments.Append(String.Format(@" /resultsfile:""{0}""", testResultsFile));
            return toolArguments.ToString();
        }

        #endregion

        #region Implementation of AbstractUnitTestTool

        public override string ToolID
        {
            get { return ToolMSTest.TOOL_ID; }
        }

        public override ToolConfigData GetToolData(bool overrulable, string toolDataXML)
        {
            return new MSTestToolConfigData(overrulable, toolDataXML, TOOL_ID, TOOL_NAME, TOOL_CMD);
        }

        protected override string GetOutPutFileName(AbstractUnitTestToolConfigData configData)
        {
            // Returns the path chosen by the latest GetArguments call, or null before any call.
            return testResultsFile;
        }

        protected override string GetAdviseProblemID() 
        {
            return MSTEST_PROBLEM_ID;
        }

        protected override string GetProblemText(AbstractUnitTestToolConfigData configData, string outputBuffer)
        {
            if (outputBuffer != null)
            {
                StringBuilder msgConsoleBuffer = new StringBuilder();
                string[] outputLines = outputBuffer.Split(new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);

                // If the marker line is absent, the index ends up equal to the line count and the
                // next loop copies nothing.
                int indexToStartOutput = 0;
                for (indexToStartOutput = 0; indexToStartOutput < outputLines.Length; indexToStartOutput++)
                {
                    if ("Starting execution...".Equals(outputLines[indexToStartOutput], StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                }

                for (int i = indexToStartOutput + 1; (i < outputLines.Length) && (i < 25 + indexToStartOutput); i++)
                {
                    msgConsoleBuffer.AppendLine(outputLines[i]);
                }

                return string.Format("{0} \n {1} \n {2}", string.Format(FilesystemUIResources.UnitTestRunFailedErrorMessage, configData.ToolName), msgConsoleBuffer, FilesystemUIResources.OpenLogFileMsg);
            }

            // A null buffer gives only the failure sentence, without console lines or the log
            // hint.
            return string.Format(FilesystemUIResources.UnitTestRunFailedErrorMessage, configData.ToolName);
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Creates a new file and Sets the name of the results File Name
        /// </summary>
        private void CreateTestResultsFile()
        {
            // GetTempFileName creates an empty file with a unique name in the temp folder;
            // appending ".trx" gives the path MSTest is told to write.
            testResultsFile = System.IO.Path.GetTempFileName() + ".trx";
        }

        #endregion
    }
}
