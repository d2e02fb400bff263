using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>
    /// A team area that also names the project area it belongs to.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class TeamAreaDTO2 : TeamAreaDTO
    {
        [DataMember(Name = "projectAreaItemId", Order = 1)]
        public string ProjectAreaItemId { get; set; }
    }
}
