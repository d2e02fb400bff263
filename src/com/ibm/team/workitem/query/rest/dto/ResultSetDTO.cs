using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>
    /// A page of the work items a saved query finds, one row each.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class ResultSetDTO : Value
    {
        [DataMember(Name = "rows", Order = 1)]
        public ResultRowDTO[] Rows { get; set; }
    }
}
