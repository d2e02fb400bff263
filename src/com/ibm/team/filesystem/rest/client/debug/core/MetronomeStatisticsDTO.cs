using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ComponentModel;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.debug.core
{
    /// <summary>
    /// Description: Metronome statistics
    /// Originating Namespace: com.ibm.team.filesystem.client.debug
    /// Category: Metronome
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.debug.core")]
    public class MetronomeStatisticsDTO : Value
    {
        #region Properties

        /// <summary>
        /// Method-level statistics (Name: methodStats, PropertyType: MetronomeMethodDTO)
        /// </summary>
        [DataMember(Name = "methodStats", Order = 1)]
        public MetronomeMethodDTO[] MethodStats { get; set; }
        /// <summary>
        /// Service level statistics (Name: serviceStats, PropertyType: MetronomeServiceDTO)
        /// </summary>
        [DataMember(Name = "serviceStats", Order = 2)]
        public MetronomeServiceDTO[] ServiceStats { get; set; }

        #endregion
    }
}
