/*
 * Pairs a component id with the parent path records for that component, serialized in Order so
 * that parentPathInfos comes before componentId.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>
    /// Candidate paths for parent folders within one component.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedChangeSetsPathReport : Value
    {
        /// <summary>
        /// Null if the server omits the field, so check it before iterating.
        /// </summary>
        [DataMember(Name = "parentPathInfos", Order = 1)]
        public ScmConsolidatedParentPathInfo[] ParentPathInfos { get; set; }
        [DataMember(Name = "componentId", Order = 2)]
        public String ComponentId { get; set; }

        public ScmConsolidatedChangeSetsPathReport()
            : base()
        {
        }
    }
}
