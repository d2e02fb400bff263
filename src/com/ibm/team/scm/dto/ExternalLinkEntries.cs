/*
 * Wraps an array of external link entries under the single serialized member links.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ExternalLinkEntries : Value
    {
        [DataMember(Name = "links", Order = 1)]
        public ExternalLinkEntry[] Links { get; set; }
    }
}
