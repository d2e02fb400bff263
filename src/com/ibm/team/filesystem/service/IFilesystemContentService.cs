/*
 * Fetches file content as raw bytes for a file state within a given workspace and component.
 */
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.service.@internal.rest
{

    [RestServiceNameAttribute("com.ibm.team.filesystem.service.internal.rest.IFilesystemContentService")]
    public interface IFilesystemContentService
    {

        /// <summary>
        /// This overload also takes a file name or path; the other overload omits it.
        /// </summary>
        byte[] getContent(ParmsGetContentForFileState parmsFor,
                                   string workspaceItemId, string componentItemId,
                                   string fileNameOrPath,
                                   IProgressMonitor monitor);

        byte[] getContent(ParmsGetContentForFileState parmsFor,
                                   string workspaceItemId, string componentItemId,
                                   IProgressMonitor monitor);

    }
}
