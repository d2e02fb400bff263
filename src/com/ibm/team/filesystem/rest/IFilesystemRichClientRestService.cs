using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rich.rest.dto;


namespace com.ibm.team.filesystem.rest
{
    /// <summary>
    /// The service name must match the server contract; method names map to the remote operations.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.common.internal.rest.IFilesystemRichClientRestService")]
    public interface IFilesystemRichClientRestService : ITeamModelledRestService
    {
        /// <summary>
        /// The result is an array of strings, one per entry as the server sends them.
        /// </summary>
        string[] getBlame(ParmsGetBlame parms, IProgressMonitor monitor);

        /// <summary>
        /// Call CCM to get the content status for a list of files given the sha1 of their contents
        /// and component uuid for each file
        /// </summary>
        ContentStatusDTO[] getContentStatus(ParmsContentStatus parms, IProgressMonitor monitor);


    }
}
