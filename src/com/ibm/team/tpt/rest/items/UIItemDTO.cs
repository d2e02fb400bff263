using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.tpt.rest.items
{
    /// <summary>
    /// A time line (time code list entry) of a project area.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.tpt.rest.items")]
    public class UIItemDTO : Value
    {
    }
}
