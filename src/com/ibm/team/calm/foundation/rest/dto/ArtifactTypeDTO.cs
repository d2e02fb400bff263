using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

using com.ibm.team.calm.foundation.rest.dto;

namespace com.ibm.team.calm.foundation.rest.dto
{
    /// <summary>
    /// Description: Describe target artifact types for link types and the valid targets for the source artifacts
    /// Originating Namespace: com.ibm.team.rtc.manage.link.bayeux
    /// Category: LinkTypeDTO
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.calm.foundation.rest.dto")]
    public class ArtifactTypeDTO : Value
    {
        #region Properties

        /// <summary>
        /// User-readable label for this artifact type (Name: label, PropertyType: String)
        /// </summary>
        [DataMember(Name = "label", Order = 1)]
        public System.String Label { get; set; }
        /// <summary>
        /// Internal identifier for the artifact type (Name: id, PropertyType: String)
        /// </summary>
        [DataMember(Name = "id", Order = 2)]
        public System.String Id { get; set; }
        /// <summary>
        /// (Name: filterWidgetClass, PropertyType: String)
        /// </summary>
        [DataMember(Name = "filterWidgetClass", Order = 3)]
        public System.String FilterWidgetClass { get; set; }
        /// <summary>
        /// List of valid targets (Name: validTargets, PropertyType: ArtifactTypeDescriptorDTO)
        /// </summary>
        [DataMember(Name = "validTargets", Order = 4)]
        public ArtifactTypeDescriptorDTO[] ValidTargets { get; set; }

        #endregion
    }
}
