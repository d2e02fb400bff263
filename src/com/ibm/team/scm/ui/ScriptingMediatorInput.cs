using System.Runtime.InteropServices;

using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// What an embedded repository page works on: the repository and, where there is one, the
    /// workspace and component, with the label its view shows.
    /// </summary>
    [ComVisible(true)]
    public class ScriptingMediatorInput
    {
        public ScriptingMediatorInput()
        {
        }

        public ScriptingMediatorInput(ITeamRepository repository)
        {
            Repository = repository;
        }

        public ITeamRepository Repository { get; set; }

        public string WorkspaceId { get; set; }

        public string ComponentId { get; set; }

        public string Label { get; set; }
    }
}
