/*
 * Summarizes one change set for consolidated reports: its item id, an author handle, a comment, an
 * active flag and a last-update date.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedChangeSetInfo : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }
        [DataMember(Name = "author", Order = 2)]
        public com.ibm.team.repository.IContributorHandle Author { get; set; }
        [DataMember(Name = "comment", Order = 3)]
        public string Comment { get; set; }
        [DataMember(Name = "active", Order = 4)]
        public bool Active { get; set; }
        /// <summary>
        /// The date is carried as text, so this type does no parsing or format checking of it.
        /// </summary>
        [DataMember(Name = "lastUpdateDate", Order = 5)]
        public string LastUpdateDate { get; set; }
    }
}
