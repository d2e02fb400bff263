using System;
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.build
{
    /// <summary>
    /// Description: Describes the type of element and its configuration properties.
    /// Originating Namespace: com.ibm.team.build
    /// Category: BuildDefinition
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildConfigurationElement : Value
    {
        #region Properties

        /// <summary>
        /// (Name: elementId, PropertyType: String)
        /// </summary>
        [DataMember(Name = "elementId", Order = 1)]
        public string ElementId { get; set; }
        /// <summary>
        /// (uri: com.ibm.team.build.configurationProperties)(Name: configurationProperties, PropertyType: ConfigurationProperty)
        /// </summary>
        [DataMember(Name = "configurationProperties", Order = 2)]
        public ConfigurationProperty[] ConfigurationProperties { get; set; }
        /// <summary>
        /// (uri: com.ibm.team.build.internalBuildPhase)(Name: internalBuildPhase, PropertyType: String)
        /// </summary>
        [DataMember(Name = "internalBuildPhase", Order = 3)]
        public string InternalBuildPhase { get; set; }
        /// <summary>
        /// (Name: name, PropertyType: String)
        /// </summary>
        [DataMember(Name = "name", Order = 4)]
        public string Name { get; set; }
        /// <summary>
        /// (Name: description, PropertyType: String)
        /// </summary>
        [DataMember(Name = "description", Order = 5)]
        public string Description { get; set; }

        #endregion
    }
}
