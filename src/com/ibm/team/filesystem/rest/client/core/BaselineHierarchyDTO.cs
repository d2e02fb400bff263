using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A baseline in a hierarchy of baselines: its sub-baselines, its ancestors and whether its branch has cycles.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class BaselineHierarchyDTO : BaselineDTO
    {
        [DataMember(Name = "subbaselines", Order = 1)]
        public BaselineHierarchyDTO[] Subbaselines { get; set; }

        [DataMember(Name = "ancestorPath", Order = 2)]
        public string[] AncestorPath { get; set; }

        [DataMember(Name = "accessible", Order = 3)]
        public bool Accessible { get; set; }

        [DataMember(Name = "branchContainsCycles", Order = 4)]
        public bool BranchContainsCycles { get; set; }

        [DataMember(Name = "inCycle", Order = 5)]
        public bool InCycle { get; set; }
    }
}
