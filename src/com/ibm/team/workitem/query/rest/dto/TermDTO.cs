using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>
    /// A stored query term: its operator ("AND" or "OR"), its conditions and its nested terms.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class TermDTO : Value
    {
        [DataMember(Name = "operator", Order = 1)]
        public string Operator { get; set; }

        [DataMember(Name = "attributeExpressions", Order = 2)]
        public AttributeExpressionDTO[] AttributeExpressions { get; set; }

        [DataMember(Name = "termExpressions", Order = 3)]
        public TermDTO[] TermExpressions { get; set; }
    }
}
