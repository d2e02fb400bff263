/*
 * Data contract for a change set, bundling its id, comment, author id and component id with nested
 * arrays of reasons, changes and OSLC links and a context handle; members serialize in their
 * declared Order, 1 to 9.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmChangeSet : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public String ItemId { get; set; }
        [DataMember(Name = "comment", Order = 2)]
        public String Comment { get; set; }
        /// <summary>
        /// Kept as a String, so no date parsing or validation happens here and the text is carried
        /// exactly as received.
        /// </summary>
        [DataMember(Name = "dateModified", Order = 3)]
        public String DateModified { get; set; }
        [DataMember(Name = "reasons", Order = 4)]
        public ScmReason[] Reasons { get; set; }
        [DataMember(Name = "changes", Order = 5)]
        public ScmChange[] Changes { get; set; }
        [DataMember(Name = "componentItemId", Order = 6)]
        public String ComponentItemId { get; set; }
        [DataMember(Name = "context", Order = 7)]
        public ScmHandle Context { get; set; }
        [DataMember(Name = "authorId", Order = 8)]
        public String AuthorId { get; set; }
        [DataMember(Name = "oslcLinks", Order = 9)]
        public ScmOslcLink[] OslcLinks { get; set; }

        public ScmChangeSet()
            : base()
        {
        }
    }
}
