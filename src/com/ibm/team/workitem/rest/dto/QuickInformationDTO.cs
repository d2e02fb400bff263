using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>
    /// One entry of the quick information presentation of a project area.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class QuickInformationDTO : Value
    {
    }
}
