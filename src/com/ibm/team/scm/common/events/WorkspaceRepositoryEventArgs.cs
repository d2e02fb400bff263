/*
 * Carries only the repository a workspace event concerns, set once in a readonly field.
 */
using System;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events
{
    public class WorkspaceRepositoryEventArgs : EventArgs
    {
        public readonly ITeamRepository repository;

        public WorkspaceRepositoryEventArgs(ITeamRepository repository)
        {
            this.repository = repository;
        }
    }
}
