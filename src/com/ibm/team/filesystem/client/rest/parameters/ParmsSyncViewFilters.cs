/*
 * Parameter object of view filter settings: two flags and a maximum count of changes per change
 * set, which default to false and zero.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSyncViewFilters")]
    public class ParmsSyncViewFilters : IValidatingParameterWrapper
    { 
        public bool showAllBaselines;
        public int maxNumberChangesShownInChangeSet;
        public bool allFlowTargets;
    }
}
