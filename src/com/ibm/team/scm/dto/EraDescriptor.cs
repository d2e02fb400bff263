/*
 * Pairs a handle to a previous change history with an array of recent change history entries,
 * serialized as previousEra and then recentEntries.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class EraDescriptor : Value
    {
        [DataMember(Name = "previousEra", Order = 1)]
        public IChangeHistoryHandle PreviousEra { get; set; }

        [DataMember(Name = "recentEntries", Order = 2)]
        public ChangeHistoryEntry[] RecentEntries { get; set; }
    }
}
