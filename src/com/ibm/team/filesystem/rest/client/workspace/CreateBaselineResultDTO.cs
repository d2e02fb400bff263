/*
 * Returns the outcome of creating baselines: the created BaselineDTO array, a cancelled flag,
 * three dilemma objects and several arrays of configurations, shares and change sets. Orders 4 to
 * 8 report on the configurations themselves, and Orders 9 to 13 hold the matching and extra lists
 * for subcomponents. A null array or null dilemma means nothing was returned for that member.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.workspace
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.workspace")] 
	public class CreateBaselineResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "baselines", Order = 1)] 
		public com.ibm.team.filesystem.rest.client.core.BaselineDTO[] Baselines { get; set; }
		/// <summary>
		/// Cancelled defaults to false, so a result built without setting it reads as not
		/// cancelled.
		/// </summary>
		[DataMember(Name = "cancelled", Order = 2)] 
		public bool Cancelled { get; set; }
		[DataMember(Name = "commitDilemma", Order = 3)] 
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
		[DataMember(Name = "configurationsWithConflicts", Order = 4)] 
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] ConfigurationsWithConflicts { get; set; }
		[DataMember(Name = "configurationsWithUncheckedInChanges", Order = 5)] 
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
		[DataMember(Name = "outOfSyncShares", Order = 6)] 
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		[DataMember(Name = "sandboxUpdateDilemma", Order = 7)] 
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
		[DataMember(Name = "updateDilemma", Order = 8)] 
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
		/// <summary>
		/// From Order 9 on, the lists for subcomponents mirror Orders 4 and 5 at Orders 13 and 12.
		/// They also add active change set, inaccessible and not-found lists that have no top-level
		/// counterpart in this type.
		/// </summary>
		[DataMember(Name = "activeChangeSetsInSubcomponents", Order = 9)] 
		public com.ibm.team.filesystem.rest.client.changeset.ProblemChangeSetsDTO[] ActiveChangeSetsInSubcomponents { get; set; }
		[DataMember(Name = "inaccessibleConfigurationsInSubcomponents", Order = 10)] 
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] InaccessibleConfigurationsInSubcomponents { get; set; }
		[DataMember(Name = "notFoundConfigurationsInSubcomponents", Order = 11)] 
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] NotFoundConfigurationsInSubcomponents { get; set; }
		[DataMember(Name = "configurationsWithUncheckedInChangesInSubcomponents", Order = 12)] 
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChangesInSubcomponents { get; set; }
		[DataMember(Name = "configurationsWithConflictsInSubcomponents", Order = 13)] 
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] ConfigurationsWithConflictsInSubcomponents { get; set; }
		
		public CreateBaselineResultDTO() {}
	}
}
