using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common.@internal.rest.dto;

namespace com.ibm.team.filesystem.workitems.hierarchy
{
    /// <summary>
    /// A level of the work item hierarchy: the change sets linked at this level and the nodes
    /// below it.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.workitems.hierarchy")]
    public class WorkItemHierarchyDTO : Value
    {
        [DataMember(Name = "changeSets", Order = 1)]
        public ChangeSetDTO[] ChangeSets { get; set; }

        [DataMember(Name = "children", Order = 2)]
        public WorkItemHierarchyDTO[] Children { get; set; }
    }

    /// <summary>Daemon reply: the work items and change sets asked about, as a hierarchy.</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.workitems.hierarchy")]
    public class WorkItemHierarchyRootDTO : WorkItemHierarchyDTO
    {
    }

    /// <summary>
    /// A work item of the hierarchy, with the change sets linked to it and its child work items.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.workitems.hierarchy")]
    public class WorkItemHierarchyNodeDTO : WorkItemHierarchyDTO
    {
        [DataMember(Name = "workItem", Order = 3)]
        public HierarchyWorkItemDTO WorkItem { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.filesystem.workitems.hierarchy")]
    public class HierarchyWorkItemDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "id", Order = 2)]
        public int Id { get; set; }

        [DataMember(Name = "summary", Order = 3)]
        public string Summary { get; set; }
    }
}
