using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.service.rest
{
    /// <summary>
    /// Reads content of the repository (GET) at a path relative to the repository URI, as bytes.
    /// </summary>
    public interface IRepositoryContentService
    {
        byte[] getContent(string relativePath, IProgressMonitor monitor);
    }
}
