/*
 * Describes a new name and description for a baseline, together with the baseline as passed in.
 * All three values are set once in the constructor and cannot be changed from outside the class.
 */
using System;

using com.ibm.team.repository.common;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.common.events
{
    public class BaselineUpdateArgs : EventArgs
    {
        public BaselineDTO BaselineDTO { get; private set; }
        
        public string NewName { get; private set; }

        public string NewDescription { get; private set; }

        public BaselineUpdateArgs(BaselineDTO baselineDTO, string newName, string newDescription)
        {
            BaselineDTO = baselineDTO;
            NewName = newName;
            NewDescription = newDescription;
        }
    }
}
