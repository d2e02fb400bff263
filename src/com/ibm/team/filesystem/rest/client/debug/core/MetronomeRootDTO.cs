using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ComponentModel;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.debug.core
{
    /// <summary>
    /// Description: Metronome root node
    /// Originating Namespace: com.ibm.team.filesystem.client.debug
    /// Category: Metronome
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.debug.core")]
    public class MetronomeRootDTO : Value
    {
        #region Properties

        /// <summary>
        /// The repository nodes (Name: repos, PropertyType: MetronomeRepoDTO)
        /// </summary>
        [DataMember(Name = "repos", Order = 1)]
        public MetronomeRepoDTO[] Repos { get; set; }

        #endregion
    }
}
