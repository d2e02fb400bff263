/*
 * Common base for the settings of one analysis or test tool. Subclasses supply the id, home, name,
 * arguments and command. The overrulable flag is fixed at construction, and EffectedProjects stays
 * null until CodeAnalyzer.Run assigns the projects touched by a target's change sets.
 */
namespace com.ibm.team.filesystem.ui.codetools {
    using com.ibm.team.foundation.core.data;
    public abstract class ToolConfigData
    {
        public abstract string ToolID
        {
            get;
        }

        public abstract string ToolHome
        {
            get;
        }

        public abstract string ToolName
        {
            get;
        }

        public abstract string Arguments
        {
            get;
        }

        public abstract string Command
        {
            get;
        }

        public bool IsOverrulable
        {
            get;
            private set;
        }

        public ProjectInfo[] EffectedProjects
        {
            get;
            set;
        }

        protected ToolConfigData(bool overrulable)
        {
            IsOverrulable = overrulable;
            EffectedProjects = null;
        }
    }
}
