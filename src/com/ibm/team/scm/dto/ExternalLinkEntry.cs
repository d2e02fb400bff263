/*
 * Describes one external link with three strings, type, typeInstanceId and toLink, serialized in
 * that order. None of them is parsed or checked here.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ExternalLinkEntry : Value
    {
        [DataMember(Name = "type", Order = 1)]
        public string Type { get; set; }

        [DataMember(Name = "typeInstanceId", Order = 2)]
        public string TypeInstanceId { get; set; }

        [DataMember(Name = "toLink", Order = 3)]
        public string ToLink { get; set; }
    }
}
