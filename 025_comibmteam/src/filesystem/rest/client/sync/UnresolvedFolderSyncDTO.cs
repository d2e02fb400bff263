using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>
    /// Unresolved local changes under a folder of the sandbox.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class UnresolvedFolderSyncDTO : Value
    {
    }
}
