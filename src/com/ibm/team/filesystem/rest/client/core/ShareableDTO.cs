using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A file or folder in a sandbox: the sandbox root and its path below it.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class ShareableDTO : Value
    {
        [DataMember(Name = "sandboxPath", Order = 1)]
        public string SandboxPath { get; set; }

        [DataMember(Name = "relativePath", Order = 2)]
        public PathDTO RelativePath { get; set; }
    }
}
