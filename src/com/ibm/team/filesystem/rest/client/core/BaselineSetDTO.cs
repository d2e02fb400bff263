/*
 * Describes a snapshot: its item id and name, the repository, the item ids of its baselines, the
 * owning workspace, the creator, and the creation and modified dates.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A snapshot (baseline set).
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class BaselineSetDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "repositoryURL", Order = 3)]
        public string RepositoryURL { get; set; }

        [DataMember(Name = "repositoryId", Order = 4)]
        public string RepositoryId { get; set; }

        /// <summary>
        /// Baselines are referenced here only by item id; no BaselineDTO objects are embedded.
        /// </summary>
        [DataMember(Name = "baselineItemIds", Order = 5)]
        public string[] BaselineItemIds { get; set; }

        [DataMember(Name = "ownerWorkspaceItemId", Order = 6)]
        public string OwnerWorkspaceItemId { get; set; }

        [DataMember(Name = "creatorContributorItemId", Order = 7)]
        public string CreatorContributorItemId { get; set; }

        /// <summary>
        /// Both dates are longs, left as sent. A date absent from the reply reads as 0.
        /// </summary>
        [DataMember(Name = "creationDate", Order = 8)]
        public long CreationDate { get; set; }

        [DataMember(Name = "modifiedDate", Order = 9)]
        public long ModifiedDate { get; set; }
    }
}
