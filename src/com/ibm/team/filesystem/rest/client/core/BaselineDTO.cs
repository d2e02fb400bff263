/*
 * Holds a baseline's identity, component, repository, creator and modifier details, dates, tags
 * and hierarchy as sent by the daemon. Each member is mapped through its DataContract name and
 * order.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A baseline as the daemon reports it.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class BaselineDTO : Value
    {
        /// <summary>
        /// A baseline has two separate wire identifiers: ItemId is a string and Id is an int.
        /// Neither one is derived from the other here.
        /// </summary>
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "id", Order = 2)]
        public int Id { get; set; }

        [DataMember(Name = "name", Order = 3)]
        public string Name { get; set; }

        [DataMember(Name = "comment", Order = 4)]
        public string Comment { get; set; }

        [DataMember(Name = "componentItemId", Order = 5)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "componentName", Order = 6)]
        public string ComponentName { get; set; }

        [DataMember(Name = "repositoryURL", Order = 7)]
        public string RepositoryURL { get; set; }

        [DataMember(Name = "repositoryId", Order = 8)]
        public string RepositoryId { get; set; }

        /// <summary>
        /// Dates are longs and are passed to callers unconverted. A date missing from the reply
        /// reads as 0.
        /// </summary>
        [DataMember(Name = "creationDate", Order = 9)]
        public long CreationDate { get; set; }

        [DataMember(Name = "creatorContributorItemId", Order = 10)]
        public string CreatorContributorItemId { get; set; }

        [DataMember(Name = "creatorContributorName", Order = 11)]
        public string CreatorContributorName { get; set; }

        [DataMember(Name = "modifiedDate", Order = 12)]
        public long ModifiedDate { get; set; }

        /// <summary>
        /// Only the modifier's name is carried, whereas the creator has both an item id and a name.
        /// </summary>
        [DataMember(Name = "modifierContributorName", Order = 13)]
        public string ModifierContributorName { get; set; }

        /// <summary>
        /// Tags arrive as a single string, not an array.
        /// </summary>
        [DataMember(Name = "tags", Order = 14)]
        public string Tags { get; set; }

        /// <summary>
        /// A nested DTO that is null when the reply has no hierarchy.
        /// </summary>
        [DataMember(Name = "hierarchy", Order = 15)]
        public BaselineHierarchyDTO Hierarchy { get; set; }
    }
}
