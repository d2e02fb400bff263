using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.patch
{
    /// <summary>
    /// Result of updating the change set being ported.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
    public class UpdateCurrentPatchResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "currentPatch", Order = 2)]
        public CurrentPatchDTO CurrentPatch { get; set; }
    }
}
