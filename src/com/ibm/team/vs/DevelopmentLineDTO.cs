using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>
    /// A development line of a project area.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class DevelopmentLineDTO : RepoItemDTO
    {
        [DataMember(Name = "label", Order = 1)]
        public string Label { get; set; }
    }
}
