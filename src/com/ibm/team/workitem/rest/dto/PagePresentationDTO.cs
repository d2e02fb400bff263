using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>
    /// One page of a work item editor presentation.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class PagePresentationDTO : Value
    {
        [DataMember(Name = "sections", Order = 1)]
        public SectionPresentationDTO[] Sections { get; set; }
    }
}
