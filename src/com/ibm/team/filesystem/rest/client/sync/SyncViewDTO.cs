/*
 * One sync view as an array of WorkspaceSyncDTO entries plus an int Id. Id reads 0 when the daemon
 * omits it, and Workspaces reads null.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class SyncViewDTO : Value
    {
        [DataMember(Name = "workspaces", Order = 1)]
        public WorkspaceSyncDTO[] Workspaces { get; set; }

        [DataMember(Name = "id", Order = 2)]
        public int Id { get; set; }
    }
}
