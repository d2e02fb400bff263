using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.workitems.rest
{
    /// <summary>Daemon reply of a work item operation on change sets (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.workitems.rest")]
    public class CombineChangeSetsResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "outOfSyncShares", Order = 2)]
        public ShareDTO[] OutOfSyncShares { get; set; }

        /// <summary>The change sets were combined but the work item could not be linked.</summary>
        [DataMember(Name = "workItemLinkFailed", Order = 3)]
        public bool WorkItemLinkFailed { get; set; }
    }
}
