using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.calm.foundation.rest.dto
{
    /// <summary>
    /// Description: Data for the LinkManager service provider
    /// Originating Namespace: com.ibm.team.rtc.manage.link.bayeux
    /// Category: ServiceProvider
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.calm.foundation.rest.dto")]
    public class ServiceProviderDTO : Value
    {
        #region Properties

        /// <summary>
        /// (Name: serviceDocumentUrl, PropertyType: String)
        /// </summary>
        [DataMember(Name = "serviceDocumentUrl", Order = 1)]
        public System.String ServiceDocumentUrl { get; set; }
        /// <summary>
        /// The display label of the provider (Name: name, PropertyType: String)
        /// </summary>
        [DataMember(Name = "name", Order = 2)]
        public System.String Name { get; set; }
        /// <summary>
        /// Used when creating a link in a link map (Name: itemLinkType, PropertyType: String)
        /// </summary>
        [DataMember(Name = "itemLinkType", Order = 3)]
        public System.String ItemLinkType { get; set; }
        /// <summary>
        /// (Name: itemLinkName, PropertyType: String)
        /// </summary>
        [DataMember(Name = "itemLinkName", Order = 4)]
        public System.String ItemLinkName { get; set; }
        /// <summary>
        /// (Name: projectLinkType, PropertyType: String)
        /// </summary>
        [DataMember(Name = "projectLinkType", Order = 5)]
        public System.String ProjectLinkType { get; set; }
        /// <summary>
        /// (Name: hasSelectionDialog, PropertyType: boolean)
        /// </summary>
        [DataMember(Name = "hasSelectionDialog", Order = 6)]
        public System.Boolean HasSelectionDialog { get; set; }
        /// <summary>
        /// (Name: hasCreationDialog, PropertyType: boolean)
        /// </summary>
        [DataMember(Name = "hasCreationDialog", Order = 7)]
        public System.Boolean HasCreationDialog { get; set; }

        #endregion
    }
}
