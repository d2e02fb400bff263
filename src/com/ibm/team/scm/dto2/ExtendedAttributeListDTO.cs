/*
 * Groups extended attributes with a state id string under the wire name stateID. It has the same
 * shape as CustomAttributeList.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ExtendedAttributeListDTO : Value
    {
        [DataMember(Name = "extendedAttributes", Order = 1)]
        public ExtendedAttribute[] ExtendedAttributes { get; set; }
        [DataMember(Name = "stateID", Order = 2)]
        public string StateID { get; set; }
    }
}
