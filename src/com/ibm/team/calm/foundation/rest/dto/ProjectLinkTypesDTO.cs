using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using com.ibm.team.repository.dtos;

using com.ibm.team.calm.foundation.rest.dto;

namespace com.ibm.team.calm.foundation.rest.dto
{
    /// <summary>
    /// Description: The link types of the context project area and all of the directly and indirectly included project areas.
    /// Originating Namespace: com.ibm.team.rtc.manage.link.bayeux
    /// Category: LinkTypeDTO
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.calm.foundation.rest.dto")]
    public class ProjectLinkTypesDTO : Value
    {
        #region Properties

        /// <summary>
        /// Indicates whether the user has the permission to manage the included
        /// projects in the project area. (Name: manageIncludedProjects, PropertyType: boolean)
        /// </summary>
        [DataMember(Name = "manageIncludedProjects", Order = 1)]
        public System.Boolean ManageIncludedProjects { get; set; }
        /// <summary>
        /// List of link types (Name: linkTypes, PropertyType: LinkTypeDTO)
        /// </summary>
        [DataMember(Name = "linkTypes", Order = 2)]
        public LinkTypeDTO[] LinkTypes { get; set; }

        #endregion
    }
}
