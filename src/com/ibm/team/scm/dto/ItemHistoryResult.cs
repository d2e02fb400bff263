/*
 * Returns an array of change set handles together with one change history handle named
 * crossComponentLink, which may be null.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ItemHistoryResult : Value
    {
        [DataMember(Name = "crossComponentLink", Order = 1)]
        public IChangeHistoryHandle CrossComponentLink { get; set; }

        [DataMember(Name = "changeSets", Order = 2)]
        public IChangeSetHandle[] ChangeSets { get; set; }
    }
}
