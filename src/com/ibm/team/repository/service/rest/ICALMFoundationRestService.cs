using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.repository.service.rest
{
    /// <summary>
    /// Linking to other applications: the pickers a link type offers for a service document.
    /// </summary>
    [RestServiceName("com.ibm.team.repository.service.rest.ICALMFoundationRestService")]
    public interface ICALMFoundationRestService : ITeamModelledRestService
    {
        PickerDescriptionDTO[] getPickerDescriptionForLinkType(ParmsGetPickerDescriptionForLinkType parms);
    }
}
