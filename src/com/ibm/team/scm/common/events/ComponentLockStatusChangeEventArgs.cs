/*
 * Identifies a component in a stream of a given repository whose lock status changed. The three
 * values are set in the constructor and cannot be changed from outside the class.
 */
using System;

using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events
{
    public class ComponentLockStatusChangeEventArgs : EventArgs
    {
        public ITeamRepository Repository {get; private set;}
        public string StreamId {get; private set;}
        public string ComponentId {get; private set;}
        
        public ComponentLockStatusChangeEventArgs(ITeamRepository repository, string streamId, string componentId)
        {
            Repository = repository;
            StreamId = streamId;
            ComponentId = componentId;
        }
    }
}
