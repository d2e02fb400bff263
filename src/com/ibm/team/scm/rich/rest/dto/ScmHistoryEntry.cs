/*
 * Data contract for one history entry: the change set id, the ids of its predecessor change sets,
 * an addedById string and the date added, kept as a string.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmHistoryEntry : Value
    {
        [DataMember(Name = "predecessorChangeSetIds", Order = 1)]
        public String[] PredecessorChangeSetIds { get; set; }
        [DataMember(Name = "changeSetItemId", Order = 2)]
        public String ChangeSetItemId { get; set; }
        [DataMember(Name = "dateAdded", Order = 3)]
        public String DateAdded { get; set; }
        [DataMember(Name = "addedById", Order = 4)]
        public String AddedById { get; set; }

        public ScmHistoryEntry()
            : base()
        {
        }
    }
}
