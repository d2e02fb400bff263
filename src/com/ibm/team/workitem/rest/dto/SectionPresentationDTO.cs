using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>
    /// One section of an editor page.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class SectionPresentationDTO : Value
    {
        [DataMember(Name = "presentations", Order = 1)]
        public PresentationDTO[] Presentations { get; set; }
    }
}
