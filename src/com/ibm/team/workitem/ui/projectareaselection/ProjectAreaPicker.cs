using System.Collections.Generic;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.ui.projectareaselection
{
    /// <summary>
    /// The project areas a user can pick from: those connected in a repository.
    /// </summary>
    public static class ProjectAreaPicker
    {
        public static List<ProjectAreaWorkingCopy> GetAllConnectedProjectAreas(ITeamRepository repository, bool hideArchived)
        {
            return ProcessClient.GetInstance().GetConnectedProjectAreas(repository, hideArchived);
        }
    }
}
