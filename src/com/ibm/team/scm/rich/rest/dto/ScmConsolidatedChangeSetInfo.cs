/*
 * Describes one change set by item id, comment, author handle, last change date and an active
 * flag, each matched to a server field by its Name string.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>
    /// Change set summary referenced by the consolidated reports.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedChangeSetInfo : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public String ItemId { get; set; }
        [DataMember(Name = "comment", Order = 2)]
        public String Comment { get; set; }
        /// <summary>
        /// A handle only; the author's details are not fetched here.
        /// </summary>
        [DataMember(Name = "author", Order = 3)]
        public ScmHandle Author { get; set; }
        /// <summary>
        /// Kept as a string, so no date parsing happens during deserialization.
        /// </summary>
        [DataMember(Name = "lastChangeDate", Order = 4)]
        public String LastChangeDate { get; set; }
        /// <summary>
        /// An absent field deserializes as false.
        /// </summary>
        [DataMember(Name = "active", Order = 5)]
        public bool Active { get; set; }

        public ScmConsolidatedChangeSetInfo()
            : base()
        {
        }
    }
}
