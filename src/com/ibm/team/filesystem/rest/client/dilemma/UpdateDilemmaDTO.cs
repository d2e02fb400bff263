/*
 * Two lists the daemon reports after a workspace update, read by name from the reply. One holds
 * shareables and the other holds shares, and either is null when left out.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.dilemma
{
    /// <summary>
    /// Problems met while updating a workspace.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
    public class UpdateDilemmaDTO : Value
    {
        [DataMember(Name = "inaccessibleForUpdate", Order = 1)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] InaccessibleForUpdate { get; set; }

        [DataMember(Name = "siblingSharesToAdd", Order = 2)]
        public com.ibm.team.filesystem.rest.client.core.ShareDTO[] SiblingSharesToAdd { get; set; }
    }
}
