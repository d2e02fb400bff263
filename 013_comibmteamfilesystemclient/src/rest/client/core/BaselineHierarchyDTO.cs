using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class BaselineHierarchyDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "id", Order = 2)]
        public int Id { get; set; }

        [DataMember(Name = "name", Order = 3)]
        public string Name { get; set; }

        [DataMember(Name = "componentItemId", Order = 4)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "componentName", Order = 5)]
        public string ComponentName { get; set; }

        [DataMember(Name = "accessible", Order = 6)]
        public bool Accessible { get; set; }

        [DataMember(Name = "inCycle", Order = 7)]
        public bool InCycle { get; set; }

        [DataMember(Name = "branchContainsCycles", Order = 8)]
        public bool BranchContainsCycles { get; set; }

        [DataMember(Name = "ancestorPath", Order = 9)]
        public string[] AncestorPath { get; set; }

        [DataMember(Name = "subbaselines", Order = 10)]
        public BaselineHierarchyDTO[] Subbaselines { get; set; }
    }
}
