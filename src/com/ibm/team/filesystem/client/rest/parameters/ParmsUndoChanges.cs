/*
 * Pairs one change set id with an array of versionable item ids, and ParmsUndoCheckedInChanges
 * holds arrays of these.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUndoChanges")]
    public class ParmsUndoChanges : IParameterWrapper
    { 
        public String changeSetItemId;
        public String[] versionableItemIds;
    }
}
