/*
 * Extends the base item report with the previous component, a new current state id and integer
 * flags. The inherited previousStateId, item and component are written first, and flags are 0 when
 * not set.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ItemUpdateReport : ItemBaseReport
    {
        [DataMember(Name = "previousComponent", Order = 1)]
        public IComponentHandle PreviousComponent { get; set; }

        [DataMember(Name = "newCurrentStateId", Order = 2)]
        public string NewCurrentStateId { get; set; }

        [DataMember(Name = "flags", Order = 3)]
        public int Flags { get; set; }
    }
}
