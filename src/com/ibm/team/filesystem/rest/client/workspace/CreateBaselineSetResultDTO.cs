/*
 * Returns the outcome of creating a baseline set: one BaselineSetDTO, a cancelled flag, three
 * dilemma objects and arrays of configurations, shares and change sets. Orders 2 to 13 repeat
 * CreateBaselineResultDTO member for member under the same wire names, while Order 1 holds a
 * single set instead of an array of baselines. Orders 14 and 15 add two lists that the other
 * result type lacks.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.workspace
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.workspace")] 
	public class CreateBaselineSetResultDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// BaselineSet is one object rather than an array, and it is null when absent.
		/// </summary>
		[DataMember(Name = "baselineSet", Order = 1)] 
		public com.ibm.team.filesystem.rest.client.core.BaselineSetDTO BaselineSet { get; set; }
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
		/// Orders 9 to 13 list problems found in subcomponents, with Orders 12 and 13 mirroring the
		/// top-level lists at Orders 5 and 4.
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
		/// <summary>
		/// Orders 14 and 15 come last, so in the written sequence they follow every member shared
		/// with CreateBaselineResultDTO.
		/// </summary>
		[DataMember(Name = "entireHierarchyNotIncludedInSnapshot", Order = 14)] 
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] EntireHierarchyNotIncludedInSnapshot { get; set; }
		/// <summary>
		/// ActiveChangeSetsInConfigurations uses the same ProblemChangeSetsDTO type as the
		/// subcomponent list at Order 9 but is kept under a separate wire name.
		/// </summary>
		[DataMember(Name = "activeChangeSetsInConfigurations", Order = 15)] 
		public com.ibm.team.filesystem.rest.client.changeset.ProblemChangeSetsDTO[] ActiveChangeSetsInConfigurations { get; set; }
		
		public CreateBaselineSetResultDTO() {}
	}
}
