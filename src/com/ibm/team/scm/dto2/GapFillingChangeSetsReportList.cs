/*
 * Wraps an array of per-component gap-filling reports as one serializable value.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class GapFillingChangeSetsReportList : Value
    {
        [DataMember(Name = "reports", Order = 1)]
        public GapFillingChangeSetsReport[] Reports { get; set; }
    }
}
