/*
 * Event data naming the repository an operation concerns, with an optional progress monitor. The
 * one-argument constructor leaves monitor null, and unlike repository, the monitor field stays
 * writable after construction.
 */
using com.ibm.team.foundation.core.operationrunner;
using System;

namespace com.ibm.team.repository.common
{
    // object that holds info about the repository operation
    public class RepositoryOperationEventArgs : EventArgs
    {
        public readonly ITeamRepository repository;
        public IProgressMonitor monitor;

        public RepositoryOperationEventArgs(ITeamRepository repository)
        {
            this.repository = repository;
        }
        public RepositoryOperationEventArgs(ITeamRepository repository, IProgressMonitor monitor)
        {
            this.repository = repository;
            this.monitor = monitor;
        }
    }
}
