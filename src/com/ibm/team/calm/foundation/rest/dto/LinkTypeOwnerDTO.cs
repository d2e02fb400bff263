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
    public class LinkTypeOwnerDTO : Value
    {
        #region Properties

        /// <summary>
        /// (Name: ownerDisplayName, PropertyType: String)
        /// </summary>
        [DataMember(Name = "ownerDisplayName", Order = 1)]
        public System.String OwnerDisplayName { get; set; }

        #endregion
    }
}
