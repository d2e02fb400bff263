using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.service.@internal.dto;

namespace com.ibm.team.repository.service
{
    /// <summary>
    /// The server's status: version, build, public address and state id (GET .../ServerInfo).
    /// </summary>
    [RestServiceName("com.ibm.team.repository.service.IServerStatusRestService")]
    public interface IServerStatusRestService : ITeamModelledRestService
    {
        ServerInfoDTO getServerInfo(IProgressMonitor monitor);
    }
}
