/*
 * Wraps a single component reference as one serializable filter value in the dto2 contract
 * namespace.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ComponentFilter : Value
    {
        [DataMember(Name = "component", Order = 1)]
        public Component Component { get; set; }
    }
}
