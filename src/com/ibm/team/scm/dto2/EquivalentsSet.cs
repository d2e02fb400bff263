/*
 * Wraps a string array of ids; the array is null when the member is absent from the payload.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class EquivalentsSet : Value
    {
        [DataMember(Name = "ids", Order = 1)]
        public string[] Ids { get; set; }
    }
}
