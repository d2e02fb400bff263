using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A component with its subcomponents in a workspace or stream.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class ComponentHierarchyDTO : Value
    {
        [DataMember(Name = "componentItemId", Order = 1)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "accessible", Order = 3)]
        public bool Accessible { get; set; }

        [DataMember(Name = "inCycle", Order = 4)]
        public bool InCycle { get; set; }

        [DataMember(Name = "branchContainsCycles", Order = 5)]
        public bool BranchContainsCycles { get; set; }

        [DataMember(Name = "inWorkspace", Order = 6)]
        public bool InWorkspace { get; set; }

        [DataMember(Name = "ancestorPath", Order = 7)]
        public string[] AncestorPath { get; set; }

        [DataMember(Name = "subcomponents", Order = 8)]
        public ComponentHierarchyDTO[] Subcomponents { get; set; }
    }
}
