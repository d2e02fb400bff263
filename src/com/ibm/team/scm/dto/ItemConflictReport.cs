using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    /// <summary>
    /// Conflict report that carries the state ids of the ancestor, the proposed version and the
    /// selected version.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ItemConflictReport : ItemBaseReport
    {
        /// <summary>
        /// The state that was originally selected, kept apart from SelectedContributorStateId
        /// below.
        /// </summary>
        [DataMember(Name = "originalSelectedContributorStateId", Order = 1)]
        public string OriginalSelectedContributorStateId { get; set; }

        [DataMember(Name = "commonAncestorStateId", Order = 2)]
        public string CommonAncestorStateId { get; set; }

        /// <summary>
        ///  state id of the remote version that caused a conflict during an incoming data transfer
        /// </summary>

        [DataMember(Name = "proposedContributorStateId", Order = 3)]
        public string ProposedContributorStateId { get; set; }

        /// <summary>
        ///  state id of the state of that was selected before the failed operation was attempted
        /// The source of merge and local changes for operations that can succeed on merge conflicts (e.g.
        ///  rebase), must be accessible even if the item contributions are finished.
        /// </summary>

        [DataMember(Name = "selectedContributorStateId", Order = 4)]
        public string SelectedContributorStateId { get; set; }

        /// <summary>
        /// Free-form merge detail strings, whose format is not defined here.
        /// </summary>
        [DataMember(Name = "mergeDetails", Order = 5)]
        public string[] MergeDetails { get; set; }
    }
}
