using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.calm.foundation.rest.dto
{
    /// <summary>
    /// Description: Descriptor for artifact types that implement the same link types
    /// Originating Namespace: com.ibm.team.rtc.manage.link.bayeux
    /// Category: LinkTypeDTO
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.calm.foundation.rest.dto")]
    public class ArtifactTypeDescriptorDTO : Value
    {
        #region Properties

        /// <summary>
        /// Internal identifier for the artifact type (Name: id, PropertyType: String)
        /// </summary>
        [DataMember(Name = "id", Order = 1)]
        public System.String Id { get; set; }
        /// <summary>
        /// OSLC query filter for the artifact type (Name: filter, PropertyType: String)
        /// </summary>
        [DataMember(Name = "filter", Order = 2)]
        public System.String Filter { get; set; }

        #endregion
    }
}
