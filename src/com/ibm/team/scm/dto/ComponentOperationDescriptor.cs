using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;
using com.ibm.team.repository;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto {

    /// <summary>
    /// Operation descriptor for one component. The member names and Order values form the wire
    /// contract, so renaming or renumbering one breaks exchange with the server even if the C#
    /// still compiles.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ComponentOperationDescriptor : Value {

        /// <summary>
        ///  Caution: the semantics of 0 is equivalent to the result of the
        /// {@link com.ibm.team.scm.client.IComponentOperationDescriptorFactory#forAcceptNewest(com.ibm.team.scm.common.IComponentHandle, com.ibm.team.repository.client.IItemManager)}
        /// factory method.  This does not correspond to the result of the
        /// {@link com.ibm.team.scm.client.IComponentOperationDescriptorFactory#defaultUpdateCandidatesKind()}
        /// method.
        /// </summary>

        [DataMember(Name = "kind", Order = 1)]
        public int Kind { get; set; }

        /// <summary>
        /// The component this operation applies to. Kind, as documented above, decides what the
        /// other members mean for it, so set Kind first.
        /// </summary>
        [DataMember(Name = "component", Order = 2)]
        public IComponentHandle Component { get; set; }

        /// <summary>
        ///  Seed a change set in a workspace.
        /// </summary>

        [DataMember(Name = "seed", Order = 3)]
        public Item Seed { get; set; }

        /// <summary>
        ///  5.0.2 AcceptNewest, AcceptBaselines, and ApplySpecificContributorState
        /// operations are the only ones that might require a detailed report to
        /// distinguish between changed items that were not applied or changed local outgoing items
        /// being rolled back. Operations that do not need that information are faster and require less
        /// memory as they do not have to store and compare the trees.
        /// </summary>

        [DataMember(Name = "requiresDetailedReport", Order = 4)]
        public bool RequiresDetailedReport { get; set; }

        /// <summary>
        ///  Hint to accept operation: where to accept from.
        /// </summary>

        [DataMember(Name = "source", Order = 5)]
        public Workspace Source { get; set; }

        /// <summary>
        ///  Highest visible state of component in workspace for AcceptAuthoredChange.
        /// </summary>

        [DataMember(Name = "workspaceComponentState", Order = 6)]
        public WorkspaceComponentState WorkspaceComponentState { get; set; }
	}
}
