using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    public partial class ProcessAreaDataProvider
    {
        /// <summary>
        /// The members of a team area; a repository failure is traced and gives no members, as
        /// for the child team areas.
        /// </summary>
        private List<ContributorWorkingCopy> GetUsersForTeamArea(TeamAreaWorkingCopy teamArea, IProgressMonitor monitor)
        {
            try
            {
                return processClient.GetContributorsForTeamArea(teamArea.Repository, teamArea.ItemId, monitor);
            }
            catch (com.ibm.team.repository.TeamRepositoryException teamRepositoryException)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, teamRepositoryException.ToString());
            }

            return new List<ContributorWorkingCopy>();
        }
    }
}
