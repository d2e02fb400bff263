using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Looks up the repositories the filesystem daemon knows (those a sandbox was loaded from or
    /// logged in to).
    /// </summary>
    public static class FilesystemRepositoryUtils
    {
        /// <summary>
        /// The daemon's entry for the repository with this UUID (its URI and whether it is logged
        /// in); null when the daemon knows no such repository.
        /// </summary>
        public static TeamRepositoryDTO GetRepositoryByUUID(string repositoryUUID, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 10);
            try
            {
                if (string.IsNullOrEmpty(repositoryUUID))
                {
                    return null;
                }
                TeamRepositoriesDTO repositories = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).getTeamRepositories(new SubProgressMonitor(monitor, 8));
                if (repositories == null || repositories.Repositories == null)
                {
                    return null;
                }
                foreach (TeamRepositoryDTO repository in repositories.Repositories)
                {
                    if (repository != null && repositoryUUID == repository.RepositoryId)
                    {
                        return repository;
                    }
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
