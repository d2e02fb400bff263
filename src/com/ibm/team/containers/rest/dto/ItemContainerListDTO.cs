using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

using com.ibm.team.containers.rest.dto;

namespace com.ibm.team.containers.rest.dto
{
    /// <summary>
    /// Description: A list of item containers and a list of item ids that are inaccessible to the current user.
    /// Originating Namespace: com.ibm.team.containers
    /// Category: REST
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.containers.rest.dto")]
    public class ItemContainerListDTO : Value
    { 
        #region Properties

        /// <summary>
        /// (Name: itemContainers, PropertyType: ItemContainerDTO)
        /// </summary>
        [DataMember(Name = "itemContainers", Order = 1)]
        public ItemContainerDTO[] ItemContainers { get; set; }
        /// <summary>
        /// (Name: inaccessibleItemIds, PropertyType: String)
        /// </summary>
        [DataMember(Name = "inaccessibleItemIds", Order = 2)]
        public System.String[] InacessibleItemIds { get; set; }
        
        #endregion
    }
}
