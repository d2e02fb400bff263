/*
 * Response to an incoming-changes check: whether changes were found, whether a remote flow target
 * was skipped, and an attached repository Item.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class IncomingChangesResponseDTO : Virtual
    {

        [DataMember(Name = "changes", Order = 1)]
        public bool Changes { get; set; }

        
        [DataMember(Name = "remoteFlowTargetSkipped", Order = 2)]
        public bool RemoteFlowTargetSkipped { get; set; }

        
        [DataMember(Name = "item", Order = 3)]
        public com.ibm.team.repository.Item Item { get; set; }
    }
}
