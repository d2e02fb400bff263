using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>
    /// One workspace or stream of a WorkspaceListDTO.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class WorkspaceListItemDTO : Value
    {
        [DataMember(Name = "workspace", Order = 1)]
        public Workspace Workspace { get; set; }
    }
}
