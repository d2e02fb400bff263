/*
 * Wraps one string in a data contract value so it serializes under the name wrappedString.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class EMFStringWrapper : Value
    {
        [DataMember(Name = "wrappedString", Order = 1)]
        public string WrappedString { get; set; }
    }
}
