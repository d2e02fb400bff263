/*
 * Event data holding a single read-only repository reference, set by the constructor.
 */
using System;

namespace com.ibm.team.repository.common
{
    public class ServerRenamedEventArgs:EventArgs
    {
        public readonly ITeamRepository repository;

        public ServerRenamedEventArgs(ITeamRepository repository) 
        {
            this.repository = repository;
        }
    }
}
