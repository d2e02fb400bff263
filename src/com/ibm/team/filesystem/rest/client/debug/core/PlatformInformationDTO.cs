using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ComponentModel;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.debug.core
{
    /// <summary>
    /// Description: Platform information
    /// Originating Namespace: com.ibm.team.filesystem.client.debug
    /// Category: StatisticsDTO
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.debug.core")]
    public class PlatformInformationDTO : Value
    {
        #region Properties

        /// <summary>
        /// The eclipse workspace path (Name: eclipseWorkspacePath, PropertyType: String)
        /// </summary>
        [DataMember(Name = "eclipseWorkspacePath", Order = 1)]
        public System.String EclipseWorkspacePath { get; set; }
        /// <summary>
        /// An absolute path to the working directory where the server is running (Name: userConfigurationPath, PropertyType: String)
        /// </summary>
        [DataMember(Name = "userConfigurationPath", Order = 2)]
        public System.String UserConfigurationPath { get; set; }

        #endregion
    }
}
