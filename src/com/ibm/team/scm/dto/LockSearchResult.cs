/*
 * Holds the workspace lock reports found by a search along with an overLimit flag, which is false
 * when not set.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class LockSearchResult : Value
    {
        [DataMember(Name = "streamReports", Order = 1)]
        public WorkspaceLocks[] StreamReports { get; set; }

        [DataMember(Name = "overLimit", Order = 2)]
        public bool OverLimit { get; set; }
    }
}
