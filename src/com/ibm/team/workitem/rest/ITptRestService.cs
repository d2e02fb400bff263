using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The time code service: the time lines (time code list) of a project area.
    /// </summary>
    [RestServiceName("com.ibm.team.workitem.rest.ITptRestService")]
    public interface ITptRestService : ITeamModelledRestService
    {
        com.ibm.team.tpt.rest.items.UIItemDTO[] getProjectAreaTimecodeList(ParmsGet parms, IProgressMonitor monitor);
    }
}
