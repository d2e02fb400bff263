using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.containers.rest.dto
{
    /// <summary>
    /// Description: A proxy for ItemHandle transport over REST.
    /// Originating Namespace: com.ibm.team.containers
    /// Category: REST
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.containers.rest.dto")]
    public class ItemHandleDTO : Value
    { 
        #region Properties

        /// <summary>
        /// (Name: itemId, PropertyType: String)
        /// </summary>
        [DataMember(Name = "itemId", Order = 1)]
        public System.String ItemId { get; set; }
        /// <summary>
        /// (Name: itemType, PropertyType: String)
        /// </summary>
        [DataMember(Name = "itemType", Order = 2)]
        public System.String ItemType { get; set; }
        /// <summary>
        /// (Name: itemNamespace, PropertyType: String)
        /// </summary>
        [DataMember(Name = "itemNamespace", Order = 3)]
        public System.String ItemNamespace { get; set; }

        #endregion
    }
}
