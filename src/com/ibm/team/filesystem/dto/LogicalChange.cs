using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.dto
{
    /// <summary>
    /// Entry of a LogicalConflictReport; the callers read none of its fields.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.dto")]
    public class LogicalChange : Value
    {
    }
}
