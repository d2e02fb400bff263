using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.workitems.rest
{
    /// <summary>
    /// Part of a deliver-and-resolve or submit-for-review reply: of the work items linked to the
    /// change sets, how many there are and how many the daemon could not reach.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.workitems.rest")]
    public class WorkItemResultDTO : Value
    {
        [DataMember(Name = "numberOfUnreachableWorkItems", Order = 1)]
        public int NumberOfUnreachableWorkItems { get; set; }

        [DataMember(Name = "totalWorkItems", Order = 2)]
        public int TotalWorkItems { get; set; }
    }
}
