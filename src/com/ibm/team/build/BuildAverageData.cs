using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

using com.ibm.team.build;

namespace com.ibm.team.build
{
    /// <summary>
    /// Description: Build results calculated based on recent builds of a build definition.
    /// Public API: yes
    /// Originating Namespace: com.ibm.team.build
    /// Category: ManageIdentifiableItems
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildAverageData : SimpleItem, IBuildAverageDataHandle
    {
        #region Properties

        /// <summary>
        /// Average build time taken.
        /// (Name: averageBuildTimeTaken, PropertyType: long)
        /// </summary>
        [DataMember(Name = "averageBuildTimeTaken", Order = 1)]
        public long AverageBuildTimeTaken { get; set; }
        /// <summary>
        /// Average number of build activities.
        /// (Name: averageActivityCount, PropertyType: int)
        /// </summary>
        [DataMember(Name = "averageActivityCount", Order = 2)]
        public int AverageActivityCount { get; set; }

        #endregion
    }
}
