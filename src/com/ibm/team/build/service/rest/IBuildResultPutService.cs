/*
 * Declares write calls that set a build result's state or tags, and that move build items into a
 * folder or into the uncategorized folder.
 */
using System;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.build.service.rest
{
    public interface IBuildResultPutService : ITeamModelledRestService
    {
        [RestServiceName("resource/virtual/build/result", "buildstate")]
        void putBuildResult(String resultUUID, BuildStateParms parms);

        [RestServiceName("resource/virtual/build/result")]
        void putBuildTag(String resultUUID, BuildTagParms parms);

        [RestServiceName("resource/virtual/build/folder", "move")]
        void putBuildFolder(String resultUuid, BuildItemMoveParms parms);

        /// <summary>
        /// This call takes no folder id, because the uncategorized target is fixed in the path.
        /// </summary>
        [RestServiceName("resource/virtual/build/folder/uncategorized/move")]
        void putBuildFolderUncategorized(BuildItemMoveParms parms);
    }
}
