using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A component with its subcomponents in a workspace or stream; flags tell whether it is accessible, in the workspace and in a cycle.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class ComponentHierarchyDTO : Value
    {
        [DataMember(Name = "componentItemId", Order = 1)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "subcomponents", Order = 3)]
        public ComponentHierarchyDTO[] Subcomponents { get; set; }

        [DataMember(Name = "ancestorPath", Order = 4)]
        public string[] AncestorPath { get; set; }

        [DataMember(Name = "accessible", Order = 5)]
        public bool Accessible { get; set; }

        [DataMember(Name = "inWorkspace", Order = 6)]
        public bool InWorkspace { get; set; }

        [DataMember(Name = "inCycle", Order = 7)]
        public bool InCycle { get; set; }

        [DataMember(Name = "branchContainsCycles", Order = 8)]
        public bool BranchContainsCycles { get; set; }
    }
}
