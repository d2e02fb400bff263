/*
 * Wraps an untyped object as target, so the serializer must know its runtime type to round-trip
 * it.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class EObjectWrapper : Value
    {
        [DataMember(Name = "target", Order = 1)]
        public object Target { get; set; }
    }
}
