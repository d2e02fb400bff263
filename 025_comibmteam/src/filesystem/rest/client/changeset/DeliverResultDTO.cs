using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>
    /// Result of a deliver, with the locks that were held on the delivered files.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class DeliverResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "locksWereHeld", Order = 2)]
        public com.ibm.team.filesystem.rest.client.locks.StreamLockReportDTO[] LocksWereHeld { get; set; }
    }
}
