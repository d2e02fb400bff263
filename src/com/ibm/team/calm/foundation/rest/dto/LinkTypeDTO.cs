using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

using com.ibm.team.calm.foundation.rest.dto;

namespace com.ibm.team.calm.foundation.rest.dto
{
    /// <summary>
    /// Description: Named link types, for example the "related to" or the "affects". Link types are managed by project areas.
    /// Originating Namespace: com.ibm.team.rtc.manage.link.bayeux
    /// Category: LinkTypeDTO
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.calm.foundation.rest.dto")]
    public class LinkTypeDTO : Value
    {
        #region Properties

        /// <summary>
        /// User-readable label for the link type (Name: label, PropertyType: String)
        /// </summary>
        [DataMember(Name = "label", Order = 1)]
        public System.String Label { get; set; }
        /// <summary>
        /// Internal identifier (Name: internalId, PropertyType: String)
        /// </summary>
        [DataMember(Name = "internalId", Order = 2)]
        public System.String InternalId { get; set; }
        /// <summary>
        /// OSLC target property (Name: propertyUri, PropertyType: String)
        /// </summary>
        [DataMember(Name = "propertyUri", Order = 3)]
        public System.String PropertyUri { get; set; }
        /// <summary>
        /// description (Name: description, PropertyType: String)
        /// </summary>
        [DataMember(Name = "description", Order = 4)]
        public System.String Description { get; set; }
        /// <summary>
        /// From target to this (Name: reverseLabel, PropertyType: String)
        /// </summary>
        [DataMember(Name = "reverseLabel", Order = 5)]
        public System.String ReverseLabel { get; set; }
        /// <summary>
        /// FORWARD! (Name: iconUri, PropertyType: String)
        /// </summary>
        [DataMember(Name = "iconUri", Order = 6)]
        public System.String IconUri { get; set; }
        /// <summary>
        /// REVERSE! (Name: reverseIconUri, PropertyType: String)
        /// </summary>
        [DataMember(Name = "reverseIconUri", Order = 7)]
        public System.String ReverseIconUri { get; set; }
        /// <summary>
        /// (Name: source, PropertyType: ArtifactTypeDescriptorDTO)
        /// </summary>
        [DataMember(Name = "source", Order = 8)]
        public ArtifactTypeDescriptorDTO Source { get; set; }
        /// <summary>
        /// (Name: target, PropertyType: ArtifactTypeDescriptorDTO)
        /// </summary>
        [DataMember(Name = "target", Order = 9)]
        public ArtifactTypeDescriptorDTO Target { get; set; }
        /// <summary>
        /// (Name: includedInProject, PropertyType: boolean)
        /// </summary>
        [DataMember(Name = "includedInProject", Order = 10)]
        public System.Boolean IncludedInProject { get; set; }
        /// <summary>
        /// (Name: isModifiable, PropertyType: boolean)
        /// </summary>
        [DataMember(Name = "isModifiable", Order = 11)]
        public System.Boolean IsModifiable { get; set; }
        /// <summary>
        /// (Name: linkTypeOwner, PropertyType: LinkTypeOwnerDTO)
        /// </summary>
        [DataMember(Name = "linkTypeOwner", Order = 12)]
        public LinkTypeOwnerDTO LinkTypeOwner { get; set; }

        #endregion
    }
}
