using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ComponentModel;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.debug.core
{
    /// <summary>
    /// Description: Metronome service node
    /// Originating Namespace: com.ibm.team.filesystem.client.debug
    /// Category: Metronome
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.debug.core")]
    public class MetronomeServiceDTO : MetronomeBaseDTO
    {
        #region Properties

        /// <summary>
        /// The service methods (Name: methods, PropertyType: MetronomeMethodDTO)
        /// </summary>
        [DataMember(Name = "methods", Order = 1)]
        public MetronomeMethodDTO[] Methods { get; set; }

        #endregion
    }
}
