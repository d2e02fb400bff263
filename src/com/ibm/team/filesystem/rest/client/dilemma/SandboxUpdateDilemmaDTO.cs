/*
 * Two ShareableDTO lists from the daemon, embedded in LoadResultDTO; either array is null when the
 * reply omits it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.dilemma
{
    /// <summary>
    /// Problems met while updating the sandbox after a workspace change.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
    public class SandboxUpdateDilemmaDTO : Value
    {
        [DataMember(Name = "deletedContentShareables", Order = 1)]
        public ShareableDTO[] DeletedContentShareables { get; set; }
        /// <summary>
        /// This has the same element type as the member above, so the array a shareable sits in is
        /// what tells the two cases apart.
        /// </summary>
        [DataMember(Name = "backedUpToShed", Order = 2)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] BackedUpToShed { get; set; }
    }
}
