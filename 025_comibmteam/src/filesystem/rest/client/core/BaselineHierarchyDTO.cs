using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A baseline in a hierarchy of baselines: its ancestors and whether its branch has cycles.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class BaselineHierarchyDTO : BaselineDTO
    {
        [DataMember(Name = "ancestorPath", Order = 1)]
        public string[] AncestorPath { get; set; }

        [DataMember(Name = "branchContainsCycles", Order = 2)]
        public bool BranchContainsCycles { get; set; }

        [DataMember(Name = "inCycle", Order = 3)]
        public bool InCycle { get; set; }
    }
}
