using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.codetools
{
    /// <summary>
    /// Config of a code analysis tool, which runs once per affected project; the projects the
    /// precondition excludes are left out.
    /// </summary>
    public abstract class CodeAnalysisToolConfigData : ToolConfigData
    {
        protected CodeAnalysisToolConfigData(bool overrulable) : base(overrulable)
        {
        }

        protected abstract string[] ExcludedProjects
        {
            get;
        }

        /// <summary>The excluded project names; null when the config has none read.</summary>
        public List<string> GetExcludedProjects()
        {
            string[] excluded = ExcludedProjects;
            return excluded == null ? null : new List<string>(excluded);
        }
    }
}
