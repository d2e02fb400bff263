/*
 * Serializes one condition of a stored query under the member names and order its DataMember
 * attributes give; TermDTO holds these conditions in its AttributeExpressions array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>
    /// A stored query condition: attribute, operator, constant values and variables.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class AttributeExpressionDTO : Value
    {
        [DataMember(Name = "attribute", Order = 1)]
        public AttributeDTO Attribute { get; set; }

        /// <summary>
        /// The operator is a UI item with id and label, unlike the plain string operator of
        /// TermDTO.
        /// </summary>
        [DataMember(Name = "operator", Order = 2)]
        public UIItemDTO Operator { get; set; }

        [DataMember(Name = "values", Order = 3)]
        public UIItemDTO[] Values { get; set; }

        /// <summary>
        /// Variables sit beside the constant Values, fourth in serialized order.
        /// </summary>
        [DataMember(Name = "variables", Order = 4)]
        public VariableDTO[] Variables { get; set; }
    }
}
