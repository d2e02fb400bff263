using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

using com.ibm.team.containers.rest.dto;

namespace com.ibm.team.containers.rest.dto
{
    /// <summary>
    /// Description: A proxy for ItemContainerQueryResult transport over REST
    /// Originating Namespace: com.ibm.team.containers
    /// Category: REST
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.containers.rest.dto")]
    public class ItemContainerQueryResultDTO : Value
    { 
        #region Properties

        /// <summary>
        /// (Name: nextPageToken, PropertyType: String)
        /// </summary>
        [DataMember(Name = "nextPageToken", Order = 1)]
        public System.String NextPageToken { get; set; }
        /// <summary>
        /// (Name: inaccessibleItemIds, PropertyType: String)
        /// </summary>
        [DataMember(Name = "inaccessibleItemIds", Order = 2)]
        public String[] InaccessibleItemIds { get; set; }
        /// <summary>
        /// (Name: items, PropertyType: ItemHandleDTO)
        /// </summary>
        [DataMember(Name = "items", Order = 3)]
        public ItemHandleDTO[] Items { get; set; }

        #endregion
    }
}
