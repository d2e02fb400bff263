/*
 * Extends ChangeDetail with a link type, a URI string, an int change type flag and a link type
 * instance id.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ExternalLinkChangeDetail : ChangeDetail
    {
        [DataMember(Name = "linkType", Order = 1)]
        public string LinkType { get; set; }
        [DataMember(Name = "uriValue", Order = 2)]
        public string UriValue { get; set; }
        /// <summary>
        /// An int whose values are not defined in this type; a missing value reads as 0.
        /// </summary>
        [DataMember(Name = "changeTypeFlag", Order = 3)]
        public int ChangeTypeFlag { get; set; }
        [DataMember(Name = "linkTypeInstanceId", Order = 4)]
        public string LinkTypeInstanceId { get; set; }
    }
}
