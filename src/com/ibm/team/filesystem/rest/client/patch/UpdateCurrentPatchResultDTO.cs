/*
 * A cancel flag and a CurrentPatchDTO, the same contract AcceptQueueDTO carries. CurrentPatch is
 * null when the reply omits it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.patch
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
    public class UpdateCurrentPatchResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "currentPatch", Order = 2)]
        public CurrentPatchDTO CurrentPatch { get; set; }
    }
}
