/*
 * Wraps an array of gap-filling reports under the "reports" field, and each element pairs a
 * component with its change set list.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>
    /// Holds one report per component.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmGapFillingChangeSetsReportList : Value
    {
        /// <summary>
        /// Null when the field is absent.
        /// </summary>
        [DataMember(Name = "reports", Order = 1)]
        public ScmGapFillingChangeSetsReport[] Reports { get; set; }

        public ScmGapFillingChangeSetsReportList()
            : base()
        {
        }
    }
}
