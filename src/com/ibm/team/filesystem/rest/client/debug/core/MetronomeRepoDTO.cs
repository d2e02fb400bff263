using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ComponentModel;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.debug.core
{
    /// <summary>
    /// Description: Metronome node for a particular repository
    /// Originating Namespace: com.ibm.team.filesystem.client.debug
    /// Category: Metronome
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.debug.core")]
    public class MetronomeRepoDTO : Value
    {
        #region Properties

        /// <summary>
        /// The repository URI (Name: uri, PropertyType: String)
        /// </summary>
        [DataMember(Name = "uri", Order = 1)]
        public System.String Uri { get; set; }
        /// <summary>
        /// The repository identifier (Name: repoId, PropertyType: String)
        /// </summary>
        [DataMember(Name = "repoId", Order = 2)]
        public System.String RepoId { get; set; }
        /// <summary>
        /// The repository services (Name: services, PropertyType: MetronomeServiceDTO)
        /// </summary>
        [DataMember(Name = "services", Order = 3)]
        public MetronomeServiceDTO[] Services { get; set; }

        #endregion
    }
}
