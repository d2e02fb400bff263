/*
 * Gathers the inputs for a workspace refresh: a workspace handle, active change set handles, a
 * long active state, current component summaries, contributor state and unreachable component
 * handles.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceRefreshParameter : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "workspace", Order = 1)]
		public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
		
		[DataMember(Name = "activeChangeSets", Order = 2)]
		public com.ibm.team.scm.IChangeSetHandle[] ActiveChangeSets { get; set; }
		
		/// <summary>
		/// Has the same name and type as activeState in WorkspaceRefreshResult, and defaults to 0
		/// when absent.
		/// </summary>
		[DataMember(Name = "activeState", Order = 3)]
		public long ActiveState { get; set; }
		
		[DataMember(Name = "currentComponents", Order = 4)]
		public com.ibm.team.scm.dto.ComponentStateSummary[] CurrentComponents { get; set; }
		
		[DataMember(Name = "contributorState", Order = 5)]
		public com.ibm.team.scm.dto.ContributorRefreshParameter ContributorState { get; set; }
		/// <summary>
		/// Matched by name with newUnreachableComponents and unreachableComponentsRemoved in
		/// WorkspaceRefreshResult.
		/// </summary>
		[DataMember(Name = "unreachableComponents", Order = 6)]
		public com.ibm.team.scm.IComponentHandle[] UnreachableComponents { get; set; }
		
		public WorkspaceRefreshParameter() { }
	}
}
