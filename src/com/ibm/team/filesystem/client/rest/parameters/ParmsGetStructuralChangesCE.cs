using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for retrieving structural differences.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetStructuralChangesCE")]
    public class ParmsGetStructuralChangesCE
        : ParmsGetAllStructuralChangesCE
    {
        /// <summary>
        /// The component item id to retrieve changes for
        /// </summary>
        public string componentItemId;

    }
}
