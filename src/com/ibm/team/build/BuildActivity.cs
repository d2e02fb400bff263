using System;
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.build
{
    /// <summary>
    /// Description: A single build activity
    /// Originating Namespace: com.ibm.team.build
    /// Category: BuildActivities
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildActivity : Value
    {
        #region Properties

        /// <summary>
        /// (uri: com.ibm.team.build)(Name: uniqueId, PropertyType: String)
        /// </summary>
        [DataMember(Name = "uniqueId", Order = 1)]
        public string UniqueId { get; set; }
        /// <summary>
        /// (Name: label, PropertyType: String)
        /// </summary>
        [DataMember(Name = "label", Order = 2)]
        public string Label { get; set; }
        /// <summary>
        /// (uri: com.ibm.team.build)(Name: startTime, PropertyType: long)
        /// </summary>
        [DataMember(Name = "startTime", Order = 3)]
        public long StartTime { get; set; }
        /// <summary>
        /// (uri: com.ibm.team.build)(Name: timeTaken, PropertyType: long)
        /// </summary>
        [DataMember(Name = "timeTaken", Order = 4)]
        public long TimeTaken { get; set; }
        /// <summary>
        /// (Name: childActivityIds, PropertyType: BuildActivityId)
        /// </summary>
        [DataMember(Name = "childActivityIds", Order = 5)]
        public BuildActivityId[] ChildActivityIds { get; set; }
        /// <summary>
        /// (Name: autoComplete, PropertyType: boolean)
        /// </summary>
        [DataMember(Name = "autoComplete", Order = 6)]
        public bool AutoComplete { get; set; }

        #endregion
    }
}
