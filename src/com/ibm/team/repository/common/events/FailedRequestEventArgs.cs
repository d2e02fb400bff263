/*
 * Event data for a failed request: the repository and, with the two-argument constructor, the
 * causing exception. Otherwise innerException stays null. Neither field can be reassigned.
 */
using System;

namespace com.ibm.team.repository.common.events
{
    public class FailedRequestEventArgs : EventArgs
    {
        public readonly ITeamRepository repository;
        public readonly Exception innerException;

        public FailedRequestEventArgs(ITeamRepository repository)
        {
            this.repository = repository;
        }

        public FailedRequestEventArgs(ITeamRepository repository, Exception innerException)
        {
            this.repository = repository;
            this.innerException = innerException;
        }
    }
}
