/*
 * Four independent lists of problems the daemon finds when weighing load requests, each of its own
 * contract type. No list depends on another, and an empty one may arrive null, so test each array
 * before use.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class LoadEvaluationDTO : Value
    {
        [DataMember(Name = "overlappingLoadRequests", Order = 1)]
        public OverlappingLoadRequestDTO[] OverlappingLoadRequests { get; set; }

        [DataMember(Name = "invalidLoadRequests", Order = 2)]
        public InvalidLoadRequestDTO[] InvalidLoadRequests { get; set; }

        [DataMember(Name = "collisions", Order = 3)]
        public CollisionDTO[] Collisions { get; set; }

        [DataMember(Name = "multipleSandboxLoads", Order = 4)]
        public MultipleSandboxLoadDTO[] MultipleSandboxLoads { get; set; }
    }
}
