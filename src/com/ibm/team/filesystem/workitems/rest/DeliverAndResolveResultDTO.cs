using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.workitems.rest
{
    /// <summary>Daemon reply of a work item operation on change sets (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.workitems.rest")]
    public class DeliverAndResolveResultDTO : com.ibm.team.filesystem.rest.client.changeset.DeliverResultDTO
    {
        [DataMember(Name = "workItemResult", Order = 1)]
        public WorkItemResultDTO WorkItemResult { get; set; }
    }
}
