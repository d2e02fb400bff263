/*
 * Bundles per-component consolidated reports with an int count of inaccessible components and the
 * ids of inaccessible change sets.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedChangesReport : Value
    {
        [DataMember(Name = "reports", Order = 1)]
        public ConsolidatedChangesComponentReport[] Reports { get; set; }
        /// <summary>
        /// This count is an int, while each component report's InaccessibleCount is a long.
        /// </summary>
        [DataMember(Name = "inaccessibleComponentCount", Order = 2)]
        public int InaccessibleComponentCount { get; set; }
        [DataMember(Name = "inaccessibleChangeSetIds", Order = 3)]
        public string[] InaccessibleChangeSetIds { get; set; }
    }
}
