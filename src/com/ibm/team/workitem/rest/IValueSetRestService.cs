using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.workitem.valueset.rest.dto;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// Computes the value set of an attribute for a work item (existing, or new by project area and
    /// type), given the current values of other attributes or a filter.
    /// </summary>
    [RestServiceName("com.ibm.team.workitem.rest.IValueSetRestService")]
    public interface IValueSetRestService : ITeamModelledRestService
    {
        ValueSetDTO getValueSet(ParametersGetValueSet parms, IProgressMonitor monitor);
    }
}
