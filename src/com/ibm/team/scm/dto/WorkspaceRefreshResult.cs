/*
 * Returns refreshed workspace state as twelve members. These are component info, the workspace
 * item id and a full Workspace object, and the active state with active change sets given both as
 * objects and as handles. The rest are removed active change sets and components, contributor
 * state, unreachable components added and removed, and current patches.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceRefreshResult : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "components", Order = 1)]
		public com.ibm.team.scm.dto.ComponentInfo[] Components { get; set; }
		
		[DataMember(Name = "workspaceItemId", Order = 2)]
		public string WorkspaceItemId { get; set; }
		
		[DataMember(Name = "activeRemoved", Order = 3)]
		public com.ibm.team.scm.IChangeSetHandle[] ActiveRemoved { get; set; }
		
		/// <summary>
		/// Holds a full Workspace object, whereas WorkspaceRefreshParameter sends only a handle.
		/// </summary>
		[DataMember(Name = "workspace", Order = 4)]
		public com.ibm.team.scm.Workspace Workspace { get; set; }
		
		[DataMember(Name = "activeState", Order = 5)]
		public long ActiveState { get; set; }
		
		/// <summary>
		/// This array holds ChangeSet objects, while activeChangeSetHandles holds handles. Nothing
		/// in this class keeps the two arrays the same length or in step.
		/// </summary>
		[DataMember(Name = "activeChangeSets", Order = 6)]
		public com.ibm.team.scm.ChangeSet[] ActiveChangeSets { get; set; }
		
		[DataMember(Name = "activeChangeSetHandles", Order = 7)]
		public com.ibm.team.scm.IChangeSetHandle[] ActiveChangeSetHandles { get; set; }
		
		[DataMember(Name = "removedComponents", Order = 8)]
		public com.ibm.team.scm.IComponentHandle[] RemovedComponents { get; set; }
		
		[DataMember(Name = "contributorState", Order = 9)]
		public com.ibm.team.scm.dto.ContributorRefreshResult ContributorState { get; set; }
		
		[DataMember(Name = "newUnreachableComponents", Order = 10)]
		public com.ibm.team.scm.IComponentHandle[] NewUnreachableComponents { get; set; }
		
		[DataMember(Name = "unreachableComponentsRemoved", Order = 11)]
		public com.ibm.team.scm.IComponentHandle[] UnreachableComponentsRemoved { get; set; }
		
		[DataMember(Name = "currentPatches", Order = 12)]
		public com.ibm.team.scm.dto2.CurrentPatch[] CurrentPatches { get; set; }
		
		public WorkspaceRefreshResult() { }
	}
}
