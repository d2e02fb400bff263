using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>
    /// The outcome of saving one work item: its severity and the work item as saved.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class OperationReportDTO : Value
    {
        [DataMember(Name = "severity", Order = 1)]
        public int Severity { get; set; }

        [DataMember(Name = "workItem", Order = 2)]
        public WorkItemDTO WorkItem { get; set; }
    }
}
