using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;


namespace com.ibm.team.scm.dto {

    /// <summary>
    /// Snapshot of state ids for one component. A change in any one of them tells the caller that
    /// this part of the configuration moved.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ComponentStateSummary : Value {

        /// <summary>
        ///  All things that define the current configuration.
        ///  State id of the change history in the main chain for the (as configured) component.
        /// </summary>

        [DataMember(Name = "changeHistoryState", Order = 1)]
        public long ChangeHistoryState { get; set; }

        /// <summary>
        ///  all contributor states that define the configuration and the local outgoing states of folders.
        /// </summary>

        [DataMember(Name = "configurationState", Order = 2)]
        public long ConfigurationState { get; set; }

        /// <summary>
        /// The component that all the state ids in this summary describe.
        /// </summary>
        [DataMember(Name = "component", Order = 3)]
        public IComponentHandle Component { get; set; }

        /// <summary>
        ///  state id of the complete lock tree below the root folder
        /// </summary>

        [DataMember(Name = "lockState", Order = 4)]
        public long LockState { get; set; }

        /// <summary>
        ///  state id of the accept queue
        /// </summary>

        [DataMember(Name = "acceptQueueState", Order = 5)]
        public long AcceptQueueState { get; set; }

        /// <summary>
        ///  state id of current patch, if any, relevant only for underlying workspace.
        /// </summary>

        [DataMember(Name = "currentPatchState", Order = 6)]
        public long CurrentPatchState { get; set; }

        /// <summary>
        ///  changes to any flags exposed through query operations must update this state.
        ///  for example, the 'hasHoles' flag (late hole fixing) or baseline attachment.
        ///  relevant only for underlying workspace.
        /// </summary>

        [DataMember(Name = "workspaceComponentState", Order = 7)]
        public long WorkspaceComponentState { get; set; }
	}
}
