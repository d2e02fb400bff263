using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

using com.ibm.team.build;

namespace com.ibm.team.build
{
    /// <summary>
    /// Description: Contains build activities
    /// Public API: yes
    /// Originating Namespace: com.ibm.team.build
    /// Category: ManageIdentifiableItems
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildActivities : SimpleItem, IBuildActivitiesHandle
    {
        #region Properties

        /// <summary>
        /// Is this item deleted.
        /// (Name: deleted, PropertyType: boolean)
        /// </summary>
        [DataMember(Name = "deleted", Order = 1)]
        public bool Deleted { get; set; }
        /// <summary>
        /// (Name: activities, PropertyType: BuildActivity)
        /// </summary>
        [DataMember(Name = "activities", Order = 2)]
        public BuildActivity[] Activities { get; set; }
        /// <summary>
        /// The buildResult of this BuildActivities
        /// (Name: buildResult, PropertyType: IBuildResultHandle)
        /// </summary>
        [DataMember(Name = "buildResult", Order = 3)]
        public IBuildResultHandle BuildResult { get; set; }

        #endregion
    }
}
