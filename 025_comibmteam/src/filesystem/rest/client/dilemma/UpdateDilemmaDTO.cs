using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.dilemma
{
    /// <summary>
    /// Problems met while updating a workspace.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
    public class UpdateDilemmaDTO : Value
    {
    }
}
