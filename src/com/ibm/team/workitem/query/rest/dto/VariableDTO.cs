using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>
    /// A variable of a stored query condition: its id, arguments and, for a parameter, its name.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class VariableDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }

        [DataMember(Name = "arguments", Order = 2)]
        public string Arguments { get; set; }

        [DataMember(Name = "name", Order = 3)]
        public string Name { get; set; }
    }
}
