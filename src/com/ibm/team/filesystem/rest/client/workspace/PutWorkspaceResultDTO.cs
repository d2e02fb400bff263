/*
 * Returns the outcome of a workspace put: a cancelled flag, the resulting WorkspaceDetailsDTO,
 * component lists, a nested ComponentHierarchyUpdateResultDTO and three dilemma objects. Arrays of
 * ConfigurationDescriptorDTO and ComponentDTO record which components were added, created, removed
 * or flagged, each under its own wire name. Every member except Cancelled is a reference that can
 * be null, and Cancelled defaults to false.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.workspace
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.workspace")] 
	public class PutWorkspaceResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "cancelled", Order = 1)] 
		public bool Cancelled { get; set; }
		[DataMember(Name = "workspace", Order = 2)] 
		public com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO Workspace { get; set; }
		[DataMember(Name = "outOfSyncShares", Order = 3)] 
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		[DataMember(Name = "configurationsWithUncheckedInChanges", Order = 4)] 
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
		/// <summary>
		/// ComponentsAdded uses ConfigurationDescriptorDTO, while ComponentsCreated and the later
		/// component lists use ComponentDTO, so the two kinds of list are not interchangeable.
		/// </summary>
		[DataMember(Name = "componentsAdded", Order = 5)] 
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] ComponentsAdded { get; set; }
		[DataMember(Name = "componentsCreated", Order = 6)] 
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] ComponentsCreated { get; set; }
		/// <summary>
		/// This is a single nested result, and it is null when no hierarchy update was returned.
		/// </summary>
		[DataMember(Name = "componentHierarchyUpdateResult", Order = 7)] 
		public com.ibm.team.filesystem.rest.client.workspace.ComponentHierarchyUpdateResultDTO ComponentHierarchyUpdateResult { get; set; }
		[DataMember(Name = "sandboxUpdateDilemma", Order = 8)] 
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
		[DataMember(Name = "commitDilemma", Order = 9)] 
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
		[DataMember(Name = "updateDilemma", Order = 10)] 
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
		/// <summary>
		/// Orders 11 to 15 are five more ComponentDTO arrays, and nothing in the type stops one
		/// component from appearing in several of them.
		/// </summary>
		[DataMember(Name = "noBackupBaselinesComponents", Order = 11)] 
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] NoBackupBaselinesComponents { get; set; }
		[DataMember(Name = "selectedComponentsWithMultipleParticipants", Order = 12)] 
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] SelectedComponentsWithMultipleParticipants { get; set; }
		[DataMember(Name = "subcomponentsWithMultipleParticipants", Order = 13)] 
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] SubcomponentsWithMultipleParticipants { get; set; }
		[DataMember(Name = "componentsRemoved", Order = 14)] 
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] ComponentsRemoved { get; set; }
		/// <summary>
		/// As the member with the highest Order, this one is written last, and any new member given
		/// a higher Order would be placed after it.
		/// </summary>
		[DataMember(Name = "inaccessibleComponentsNotInSeed", Order = 15)] 
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] InaccessibleComponentsNotInSeed { get; set; }
		
		public PutWorkspaceResultDTO() {}
	}
}
