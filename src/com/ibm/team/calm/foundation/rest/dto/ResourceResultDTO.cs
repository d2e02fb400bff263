using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.calm.foundation.rest.dto
{
    /// <summary>
    /// Description: Result of requesting a resource
    /// Originating Namespace: com.ibm.team.rtc.manage.link.bayeux
    /// Category: Resource
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.calm.foundation.rest.dto")]
    public class ResourceResultDTO : Value
    {
        #region Properties

        /// <summary>
        /// JSON text for the resource (Name: content, PropertyType: String)
        /// </summary>
        [DataMember(Name = "content", Order = 1)]
        public System.String Content { get; set; }
        /// <summary>
        /// Error message, if any. (Name: errorMessage, PropertyType: String)
        /// </summary>
        [DataMember(Name = "errorMessage", Order = 2)]
        public System.String ErrorMessage { get; set; }
        /// <summary>
        /// Version token for the resource (Name: version, PropertyType: String)
        /// </summary>
        [DataMember(Name = "version", Order = 3)]
        public System.String Version { get; set; }

        #endregion
    }
}
