/*
 * Supplies a file state string read from a repository, with progress reporting.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public interface IFileStateProvider
    {
        string GetFileState(ITeamRepository rep, IProgressMonitor monitor);
    }
}
