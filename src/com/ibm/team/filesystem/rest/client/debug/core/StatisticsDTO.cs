using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ComponentModel;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.debug.core
{
    /// <summary>
    /// Description: A list of statistics
    /// Originating Namespace: com.ibm.team.filesystem.client.debug
    /// Category: StatisticsDTO
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.debug.core")]
    public class StatisticsDTO : Value
    {
        #region Properties

        /// <summary>
        /// The map of statistics (Name: statistics, PropertyType: StatisticDTO)
        /// </summary>
        [DataMember(Name = "statistics", Order = 1)]
        public StatisticDTO[] Statistics { get; set; }

        #endregion
    }
}
