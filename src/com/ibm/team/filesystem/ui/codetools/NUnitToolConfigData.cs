/*
 * Unit-test config data that takes its tool id, name and command from the creator's arguments. The
 * overrulable flag and the configuration XML are handed to AbstractUnitTestToolConfigData.
 */
namespace com.ibm.team.filesystem.ui.codetools {
    internal class NUnitToolConfigData:AbstractUnitTestToolConfigData {
        private string toolID;
        private string toolName;
        private string toolCommand;

        public NUnitToolConfigData(bool overrulable, string configXML, string toolID, string toolName, string toolCommand)
            : base(overrulable, configXML) {
            this.toolID = toolID;
            this.toolName = toolName;
            this.toolCommand = toolCommand;
        }

        public override string ToolID {
            get { return toolID; }
        }

        public override string ToolName {
            get { return toolName; }
        }

        public override string Command {
            get { return toolCommand; }
        }
    }
}
