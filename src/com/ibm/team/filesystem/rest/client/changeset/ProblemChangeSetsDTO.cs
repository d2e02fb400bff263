using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>
    /// Change sets that stop an operation (e.g. active change sets when creating a baseline).
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class ProblemChangeSetsDTO : Value
    {
    }
}
