using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.valueset.rest.dto
{
    /// <summary>
    /// The value set the server computes for an attribute.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.valueset.rest.dto")]
    public class ValueSetDTO : Value
    {
    }
}
