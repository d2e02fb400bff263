/*
 * Stands behind DummyErrorConfigData. It runs nothing and reports the advice already stored on the
 * config data it is given. GetToolData ignores its XML and returns an empty DummyErrorConfigData
 * for the caller to fill through AddAddvise. Execute returns that config's Advises list, or traces
 * an error and returns null for any other config type. The path check always passes, and
 * RaiseToolNotFound reports nothing.
 */
namespace com.ibm.team.filesystem.ui.codetools
{
    using System.Collections.Generic;
    using System.Diagnostics;


    using com.ibm.team.foundation.core.data;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.filesystem.ui.resources;

    public class DummyErrorTool : ICodeTool
    {
        public const string TOOL_ID = "com.ibm.team.com.vs.tool.AlwaysError";

        public static DummyErrorTool DefaultInstance = new DummyErrorTool();

        private DummyErrorTool()
        {
        }

        public List<SubOperationData> Execute(ToolConfigData configData, IProgressMonitor monitor)
        {
            DummyErrorConfigData dummyConfigData = configData as DummyErrorConfigData;
            if (dummyConfigData != null)
            {
                // The config's own list instance is returned, not a copy.
                return dummyConfigData.Advises;
            }
            RTCTrace.Msg(TraceLevel.Error, "Config data is not of type DummyErrorConfigData");
            return null;
        }

        public bool IsToolPathValid(ToolConfigData configData)
        {
            return true;
        }
        
        public string ToolID
        {
            get { return TOOL_ID; }
        }

        public SubOperationData RaiseToolNotFound(ToolConfigData configData)
        {
            return null;
        }

        public ToolConfigData GetToolData(bool overrulable, string toolDataXML)
        {
            // NO OP for Dummy error tool
            return new DummyErrorConfigData(overrulable);
        }
    }
}
