/*
 * Declares one check call on the build definition resource that takes a result UUID and returns a
 * build-request checking-result DTO.
 */
using com.ibm.team.build.rest;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.build.service.rest
{
    public interface IBuildRequestCheckService : ITeamModelledRestService
    {
        [RestServiceName("resource/virtual/build/definition", "requestcheck")]
        BuildRequestCheckingResultDTO getRequestCheck(string resultUUID);
    }
}
