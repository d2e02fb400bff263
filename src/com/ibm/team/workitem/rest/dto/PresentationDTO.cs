using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>
    /// One presentation (attribute editor or part) of an editor section.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class PresentationDTO : Value
    {
        [DataMember(Name = "presentationId", Order = 1)]
        public string PresentationId { get; set; }
    }
}
