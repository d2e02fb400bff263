using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>
    /// A stored query as edited: its conditions, result columns and sorting.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class EditableQueryDTO : Value
    {
        [DataMember(Name = "expression", Order = 1)]
        public TermDTO Expression { get; set; }

        [DataMember(Name = "columns", Order = 2)]
        public AttributeDTO[] Columns { get; set; }

        [DataMember(Name = "sorting", Order = 3)]
        public SortOrderDTO[] Sorting { get; set; }
    }
}
