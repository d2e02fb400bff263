/*
 * Extends the history entry with after, before and merge state ids, two flags and a version
 * identifier; these six members serialize after the four inherited ones despite Order starting at
 * 1.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmHistoryEntry2 : ScmHistoryEntry
    {
        [DataMember(Name = "afterStateId", Order = 1)]
        public String AfterStateId { get; set; }
        [DataMember(Name = "beforeStateId", Order = 2)]
        public String BeforeStateId { get; set; }
        [DataMember(Name = "mergeStateIds", Order = 3)]
        public String[] MergeStateIds { get; set; }
        /// <summary>
        /// Both flags deserialize as false when absent, so a missing flag reads as false.
        /// </summary>
        [DataMember(Name = "includesNullMergeStateId", Order = 4)]
        public bool IncludesNullMergeStateId { get; set; }
        [DataMember(Name = "conflictPoint", Order = 5)]
        public bool ConflictPoint { get; set; }
        [DataMember(Name = "versionIdentifier", Order = 6)]
        public ScmVersionableIdentifier VersionIdentifier { get; set; }

        public ScmHistoryEntry2()
            : base()
        {
        }
    }
}
