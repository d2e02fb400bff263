/*
 * Runs the NUnit console runner as a unit-test tool through one shared DefaultInstance.
 * GetArguments builds the command line from the configured arguments, the quoted test file and a
 * fresh temporary XML results path. That path is stored in testResultsFile, and GetOutPutFileName
 * returns it, so GetArguments must run first on each run. Failure text combines a formatted
 * message with up to 25 lines of console output.
 */
using com.ibm.team.foundation.core.data;
using System;
using System.IO;
using System.Linq;
using System.Text;
using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.filesystem.ui.resources;


namespace com.ibm.team.filesystem.ui.codetools
{
    public class ToolNUnit : AbstractUnitTestTool
    {
        private ToolNUnit() { }
        
        private const String TOOL_ID = "com.ibm.team.scm.vsclient.nunit";
        private const String TOOL_NAME = "NUnit";
        private const String TOOL_CMD = "nunit-console.exe";

        public static ToolNUnit DefaultInstance = new ToolNUnit();


        // some variables for additional operations

        private String testResultsFile;

        /// <summary>
        /// Returned by GetAdviseProblemID as the problem ID of advice that this tool raises.
        /// </summary>
        private const String MSTEST_PROBLEM_ID = "nunit_run_failed_error";
        

        protected override string GetArguments(AbstractUnitTestToolConfigData configData)
        {
            string toolargs = configData.Arguments;
            string testFile = GetTestFilePath(configData);
            StringBuilder testArgs = new StringBuilder();

            // add everything to the empty StringBuilder instance...
            if (!String.IsNullOrEmpty(toolargs))
            {
                testArgs.Append(toolargs);
            }
            if (!String.IsNullOrEmpty(testFile))
            {
                // Quoting keeps spaces in the path intact. Arguments "/run:X" and test file a.dll
                // give /run:X "a.dll" /xml="<temp>.xml" /nodots /nologo; with empty arguments the
                // string starts with a space.
                testArgs.Append(String.Format(" \"{0}\"", testFile));
            }
            // Each call picks a new results path and overwrites the one kept from the previous
            // call.
            this.CreateTestResultsFile(); // test results are written to an xml file
            testArgs.Append(String.Format(" /xml=\"{0}\"", testResultsFile));
            testArgs.Append(" /nodots");
            testArgs.Append(" /nologo");

            return testArgs.ToString();
            
        }
        public override string ToolID
        {
            get { return TOOL_ID; }
        }

        public override ToolConfigData GetToolData(bool overrulable, string toolDataXML)
        {
            return new NUnitToolConfigData(overrulable, toolDataXML,TOOL_ID,TOOL_NAME,TOOL_CMD);
           
        }

        

        protected override string GetOutPutFileName(AbstractUnitTestToolConfigData configData)
        {
            return this.testResultsFile;
        }


        protected override string GetAdviseProblemID()
        {
            return MSTEST_PROBLEM_ID;
        }

        protected override string GetProblemText(AbstractUnitTestToolConfigData configData, string outputBuffer)
        {
            if (outputBuffer != null)
            {
                StringBuilder sb =  new StringBuilder();
                // Splits only on CRLF and drops empty entries before counting, so blank lines do
                // not use up the 25-line limit.
                string[] outputArray = outputBuffer.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                // Read 25 lines from outputArray
                for (int i = 0; i < outputArray.Length && i < 25; i++)
                {
                    sb.AppendLine(outputArray[i]);
                }

                // Joins three parts: the failure message with the tool name filled in, the
                // captured output lines, and the open-log-file hint.
                return String.Format("{0} \n {1} \n {2}", String.Format(FilesystemUIResources.UnitTestRunFailedErrorMessage, configData.ToolName), sb, FilesystemUIResources.OpenLogFileMsg);
            }
            else
            {
                // Without captured output, only the formatted failure message is returned.
                return String.Format(FilesystemUIResources.UnitTestRunFailedErrorMessage, configData.ToolName);
            }    
        }


        private void CreateTestResultsFile()
        {
            // Path.GetTempFileName returns a unique temporary file name, and appending ".xml"
            // gives the path that NUnit is told to write its results to.
            this.testResultsFile = Path.GetTempFileName() + ".xml";
        }
        
    }
}
