/*
 * Declares one call that deletes a build result, identified by its UUID, on the result resource.
 */
using System;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.build.service.rest
{
    public interface IBuildResultDeleteService : ITeamModelledRestService
    {
        [RestServiceName("resource/virtual/build/result")]
        void deleteBuildResult(String resultUUID);
    }
}
