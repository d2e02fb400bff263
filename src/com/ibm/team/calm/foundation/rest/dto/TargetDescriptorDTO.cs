using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.calm.foundation.rest.dto
{
    /// <summary>
    /// Description: Descriptor for an OSLC target of a CreationDialog
    /// Originating Namespace: com.ibm.team.rtc.manage.link.bayeux
    /// Category: Creation
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.calm.foundation.rest.dto")]
    public class TargetDescriptorDTO : Value
    {
        #region Properties

        /// <summary>
        /// (Name: id, PropertyType: String)
        /// </summary>
        [DataMember(Name = "id", Order = 1)]
        public System.String Id { get; set; }
        /// <summary>
        /// The mime-type of the creation document (Name: mimeType, PropertyType: String)
        /// </summary>
        [DataMember(Name = "mimeType", Order = 2)]
        public System.String MimeType { get; set; }
        /// <summary>
        /// The OSLC resource type (Name: oslcTypeUri, PropertyType: String)
        /// </summary>
        [DataMember(Name = "oslcTypeUri", Order = 3)]
        public System.String OslcTypeUri { get; set; }

        #endregion
    }
}
