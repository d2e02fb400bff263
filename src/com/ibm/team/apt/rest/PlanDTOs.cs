using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.apt.rest
{
    /// <summary>
    /// The plans a plan search found.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.apt.rest")]
    public class PlanSearchResultDTO : Value
    {
        [DataMember(Name = "results", Order = 1)]
        public PlanDTO[] Results { get; set; }
    }

    /// <summary>
    /// A plan: its item id, label, plan type id, web address, the iteration it plans and the
    /// process area that owns it.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.apt.rest")]
    public class PlanDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "label", Order = 2)]
        public string Label { get; set; }

        [DataMember(Name = "planType", Order = 3)]
        public string PlanType { get; set; }

        [DataMember(Name = "webURL", Order = 4)]
        public string WebURL { get; set; }

        [DataMember(Name = "iterationItemId", Order = 5)]
        public string IterationItemId { get; set; }

        [DataMember(Name = "owner", Order = 6)]
        public string Owner { get; set; }
    }

    /// <summary>
    /// The planning configuration of a project area.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.apt.rest")]
    public class ProjectConfigurationDTO : Value
    {
    }

    /// <summary>
    /// The work items planned in a plan.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.apt.rest")]
    public class PlanItemSearchResultDTO : Value
    {
        [DataMember(Name = "results", Order = 1)]
        public WorkItemInfoDTO[] Results { get; set; }
    }

    /// <summary>
    /// A planned work item, by its number.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.apt.rest")]
    public class WorkItemInfoDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public int Id { get; set; }
    }
}
