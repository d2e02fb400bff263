using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.dto
{
    /// <summary>
    /// Part of a workspace operation result; the callers read none of its fields.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ComponentInfo : Value
    {
    }
}
