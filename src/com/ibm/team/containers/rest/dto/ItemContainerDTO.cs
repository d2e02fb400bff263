using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

using com.ibm.team.containers.rest.dto;

namespace com.ibm.team.containers.rest.dto
{
    /// <summary>
    /// Description: A proxy for ItemContainer transport over REST.
    /// Originating Namespace: com.ibm.team.containers
    /// Category: REST
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.containers.rest.dto")]
    public class ItemContainerDTO : ItemHandleDTO
    { 
        #region Properties

        /// <summary>
        /// (Name: name, PropertyType: String)
        /// </summary>
        [DataMember(Name = "name", Order = 1)]
        public System.String Name { get; set; }
        /// <summary>
        /// (Name: owner, PropertyType: ItemHandleDTO)
        /// </summary>
        [DataMember(Name = "owner", Order = 2)]
        public ItemHandleDTO Owner { get; set; }

        #endregion
    }
}
