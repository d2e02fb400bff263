/*
 * Reports a move result as a cancelled flag, arrays of out-of-sync shares and configurations with
 * unchecked-in changes, and three dilemma objects.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.workspace
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.workspace")] 
	public class MoveFoldersInWorkspaceResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "cancelled", Order = 1)] 
		public bool Cancelled { get; set; }
		[DataMember(Name = "outOfSyncShares", Order = 2)] 
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		/// <summary>
		/// This member and the commit and update dilemmas set this type apart from
		/// DeleteFoldersInWorkspaceResultDTO, which has only cancelled, outOfSyncShares and
		/// sandboxUpdateDilemma.
		/// </summary>
		[DataMember(Name = "configurationsWithUncheckedInChanges", Order = 3)] 
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
		[DataMember(Name = "sandboxUpdateDilemma", Order = 4)] 
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
		[DataMember(Name = "commitDilemma", Order = 5)] 
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
		/// <summary>
		/// Each dilemma is a single reference, so it is null when that kind was not returned.
		/// </summary>
		[DataMember(Name = "updateDilemma", Order = 6)] 
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
		
		public MoveFoldersInWorkspaceResultDTO() {}
	}
}
