/*
 * Reports the outcome of a workspace update: cancellation, out-of-sync shares, components added to
 * or removed from flow, and configurations with unchecked-in changes. It also holds up to three
 * dilemma objects, for commit, sandbox update and update. Each member is independent of the
 * others, so any reference member can be null.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class WorkspaceUpdateResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "outOfSyncShares", Order = 2)]
        public ShareDTO[] OutOfSyncShares { get; set; }

        /// <summary>
        /// Additions and deletions are separate arrays of configuration descriptors, and either one
        /// is null when the reply omits it.
        /// </summary>
        [DataMember(Name = "componentFlowAdditions", Order = 3)]
        public ConfigurationDescriptorDTO[] ComponentFlowAdditions { get; set; }

        [DataMember(Name = "componentFlowDeletions", Order = 4)]
        public ConfigurationDescriptorDTO[] ComponentFlowDeletions { get; set; }
        /// <summary>
        /// The dilemma members are single objects, not arrays. They are written with their full
        /// namespace because the dilemma namespace is not imported.
        /// </summary>
        [DataMember(Name = "commitDilemma", Order = 5)]
        public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }

        [DataMember(Name = "configurationsWithUncheckedInChanges", Order = 6)]
        public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }

        [DataMember(Name = "sandboxUpdateDilemma", Order = 7)]
        public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }

        [DataMember(Name = "updateDilemma", Order = 8)]
        public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
    }
}
