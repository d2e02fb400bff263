using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>
    /// Result of locking files, with the files to lock that have incoming changes.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class LockResourcesResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "incomingChangesToLockedFiles", Order = 2)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] IncomingChangesToLockedFiles { get; set; }
    }
}
