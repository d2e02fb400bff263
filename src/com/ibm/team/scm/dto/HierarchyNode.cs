/*
 * Describes a component within a hierarchy through the full Component item, its ancestor path as
 * an array of strings, and two flags about cycles. Both flags are false when not set.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class HierarchyNode : Value
    {
        [DataMember(Name = "component", Order = 1)]
        public Component Component { get; set; }

        [DataMember(Name = "ancestorPath", Order = 2)]
        public string[] AncestorPath { get; set; }

        [DataMember(Name = "inCycle", Order = 3)]
        public bool InCycle { get; set; }

        [DataMember(Name = "branchContainsCycles", Order = 4)]
        public bool BranchContainsCycles { get; set; }
    }
}
