using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply: the workspace is already loaded in another sandbox (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class MultipleSandboxLoadDTO : Value
    {
        [DataMember(Name = "remoteLoadConflictWorkspaceName", Order = 1)]
        public string RemoteLoadConflictWorkspaceName { get; set; }

        [DataMember(Name = "remoteLoadConflictPath", Order = 2)]
        public string RemoteLoadConflictPath { get; set; }

        [DataMember(Name = "remoteLoadConflictHostName", Order = 3)]
        public string RemoteLoadConflictHostName { get; set; }
    }
}
