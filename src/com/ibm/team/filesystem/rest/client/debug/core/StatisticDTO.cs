using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ComponentModel;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.debug.core
{
    /// <summary>
    /// Description: Repository statistic
    /// Originating Namespace: com.ibm.team.filesystem.client.debug
    /// Category: StatisticsDTO
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.debug.core")]
    public class StatisticDTO : Value
    {
        #region Properties

        /// <summary>
        /// Statistic context type (Name: contextType, PropertyType: String)
        /// </summary>
        [DataMember(Name = "contextType", Order = 1)]
        public System.String ContextType { get; set; }
        /// <summary>
        /// The context of this statistic (Name: context, PropertyType: String)
        /// </summary>
        [DataMember(Name = "context", Order = 2)]
        public System.String Context { get; set; }
        /// <summary>
        /// The name of the statistic (Name: statisticName, PropertyType: String)
        /// </summary>
        [DataMember(Name = "statisticName", Order = 3)]
        public System.String StatisticName { get; set; }
        /// <summary>
        /// The value of this statistic (Name: value, PropertyType: long)
        /// </summary>
        [DataMember(Name = "value", Order = 4)]
        public System.Int64 Value { get; set; }

        #endregion
    }
}
