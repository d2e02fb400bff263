/*
 * Lists the shares the daemon reports as out of sync, as ShareDTO entries. A null array means the
 * member was absent from the reply.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class VerifyInSyncResultDTO : Value
    {
        [DataMember(Name = "outOfSyncShares", Order = 1)]
        public ShareDTO[] OutOfSyncShares { get; set; }
    }
}
