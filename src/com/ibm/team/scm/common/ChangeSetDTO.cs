using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.common.@internal.rest.dto
{
    /// <summary>
    /// A change set as the work item hierarchy lists it: its component, author, comment and the
    /// time of its last change (milliseconds since 1970).
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.common.internal.rest.dto")]
    public class ChangeSetDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "component", Order = 2)]
        public ComponentDTO Component { get; set; }

        [DataMember(Name = "author", Order = 3)]
        public ContributorDTO Author { get; set; }

        [DataMember(Name = "comment", Order = 4)]
        public string Comment { get; set; }

        [DataMember(Name = "lastChangeDate", Order = 5)]
        public long LastChangeDate { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.scm.common.internal.rest.dto")]
    public class ComponentDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.scm.common.internal.rest.dto")]
    public class ContributorDTO : Value
    {
        [DataMember(Name = "contributorItemId", Order = 1)]
        public string ContributorItemId { get; set; }

        [DataMember(Name = "fullName", Order = 2)]
        public string FullName { get; set; }
    }
}
