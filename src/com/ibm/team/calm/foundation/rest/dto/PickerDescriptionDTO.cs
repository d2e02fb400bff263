using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.calm.foundation.rest.dto
{
    /// <summary>
    /// Description: Describes a picker
    /// Originating Namespace: com.ibm.team.rtc.manage.link.bayeux
    /// Category: PickerDescription
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.calm.foundation.rest.dto")]
    public class PickerDescriptionDTO : Value
    {
        #region Properties

        /// <summary>
        /// (Name: title, PropertyType: String)
        /// </summary>
        [DataMember(Name = "title", Order = 1)]
        public System.String Title { get; set; }
        /// <summary>
        /// The display name for the provider(Name: label, PropertyType: String)
        /// </summary>
        [DataMember(Name = "label", Order = 2)]
        public System.String Label { get; set; }
        /// <summary>
        /// (Name: url, PropertyType: String)
        /// </summary>
        [DataMember(Name = "url", Order = 3)]
        public System.String Url { get; set; }
        /// <summary>
        /// (Name: widthHint, PropertyType: String)
        /// </summary>
        [DataMember(Name = "widthHint", Order = 4)]
        public System.String WidthHint { get; set; }
        /// <summary>
        /// (Name: heightHint, PropertyType: String)
        /// </summary>
        [DataMember(Name = "heightHint", Order = 5)]
        public System.String HeightHint { get; set; }
        /// <summary>
        /// The OSLC namespace for dialogDescriptor rdf properties(Name: namespace, PropertyType: String)
        /// </summary>
        [DataMember(Name = "namespace", Order = 6)]
        public System.String Namespace { get; set; }
        /// <summary>
        /// (Name: pickerType, PropertyType: String)
        /// </summary>
        [DataMember(Name = "pickerType", Order = 7)]
        public System.String PickerType { get; set; }

        #endregion
    }
}
