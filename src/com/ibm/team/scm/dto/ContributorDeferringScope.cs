/*
 * Wraps a single auditable handle, serialized as scope, so it can travel as a data contract value.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ContributorDeferringScope : Value
    {
        [DataMember(Name = "scope", Order = 1)]
        public IAuditableHandle Scope { get; set; }
    }
}
