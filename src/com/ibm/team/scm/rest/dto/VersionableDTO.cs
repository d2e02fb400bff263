using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>
    /// A file or folder state found by workspace, component and path.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class VersionableDTO : com.ibm.team.repository.Virtual
    {
        [DataMember(Name = "path", Order = 1)]
        public string Path { get; set; }
    }
}
