using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>
    /// The compact rendering of a linked artifact: its uri (About), title and icon, or the error
    /// met while rendering it.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class CompactRenderingRepresentationDTO : Value
    {
        [DataMember(Name = "about", Order = 1)]
        public string About { get; set; }

        [DataMember(Name = "title", Order = 2)]
        public string Title { get; set; }

        [DataMember(Name = "iconLocation", Order = 3)]
        public string IconLocation { get; set; }

        [DataMember(Name = "error", Order = 4)]
        public string Error { get; set; }
    }
}
