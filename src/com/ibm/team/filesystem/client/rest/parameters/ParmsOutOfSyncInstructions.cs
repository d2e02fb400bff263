/*
 * Gives separate string instructions for the out-of-sync case with and without pending changes;
 * the two nullable flags stay null when the caller sets no choice.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsOutOfSyncInstructions")]
    public class ParmsOutOfSyncInstructions : IParameterWrapper
    {
        public String outOfSyncWithPendingChanges;
        public String outOfSyncNoPendingChanges;
        public Boolean? deleteRemovedShares;
        public Boolean? preserveLocalChanges;
    }
}
