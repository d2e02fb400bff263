/*
 * Carries advice prepared in advance instead of tool settings. CodeAnalyzer.ParseXmlAndGetData
 * fills it through AddAddvise when the precondition XML fails to parse or names an unknown tool,
 * and DummyErrorTool.Execute returns its Advises list as the result. Every tool setting is null,
 * and ToolID is DummyErrorTool.TOOL_ID.
 */
namespace com.ibm.team.filesystem.ui.codetools {
    using System.Collections.Generic;

    using com.ibm.team.foundation.core.data;
    using com.ibm.team.filesystem.ui.resources;
    internal class DummyErrorConfigData: ToolConfigData {
        public List<SubOperationData> Advises
        {
            get;
            private set;
        }

        public DummyErrorConfigData(bool overrulable) : base(overrulable) {
            Advises = new List<SubOperationData>(1);
        }

        public override string ToolID {
            get { return DummyErrorTool.TOOL_ID; }
        }

        public override string ToolHome {
            get { return null; }
        }

        public override string ToolName {
            get { return null; }
        }

        public override string Arguments {
            get { return null; }
        }

        public override string Command {
            get { return null; }
        }

        public void AddAddvise(SubOperationData advise)
        {
            lock (Advises)
            {
                Advises.Add(advise);
            }
        }
    }
}
