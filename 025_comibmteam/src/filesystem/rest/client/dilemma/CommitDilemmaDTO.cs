using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.dilemma
{
    /// <summary>
    /// Problems met while checking in before an operation.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
    public class CommitDilemmaDTO : Value
    {
    }
}
