/*
 * Data contract gathering per-component consolidated reports together with a count of inaccessible
 * components and a list of inaccessible change set ids.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedChangesReport : Value
    {
        [DataMember(Name = "reports", Order = 1)]
        public ScmConsolidatedChangesComponentReport[] Reports { get; set; }
        /// <summary>
        /// An int here, while the per-component inaccessibleCount is a long.
        /// </summary>
        [DataMember(Name = "inaccessibleComponentCount", Order = 2)]
        public int InaccessibleComponentCount { get; set; }
        [DataMember(Name = "inaccessibleChangeSetIds", Order = 3)]
        public String[] InaccessibleChangeSetIds { get; set; }

        public ScmConsolidatedChangesReport()
            : base()
        {
        }
    }
}
