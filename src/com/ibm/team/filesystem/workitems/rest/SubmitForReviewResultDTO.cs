/*
 * Data contract for the reply to a work item operation on change sets. Each DataMember Name must
 * match the wire key the daemon sends, and Order fixes the member order used in serialization.
 * Keys not listed here are not read into the object.
 */
using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.workitems.rest
{
    /// <summary>Daemon reply of a work item operation on change sets (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.workitems.rest")]
    public class SubmitForReviewResultDTO : Value
    {
        [DataMember(Name = "outOfSyncShares", Order = 1)]
        public ShareDTO[] OutOfSyncShares { get; set; }

        [DataMember(Name = "cancelled", Order = 2)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "workItemResult", Order = 3)]
        public WorkItemResultDTO WorkItemResult { get; set; }

        [DataMember(Name = "configurationsWithUncheckedInChanges", Order = 4)]
        public ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
    }
}
