using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>
    /// Workspaces and streams found by a search, in the server's order.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class WorkspaceListDTO : com.ibm.team.repository.Virtual
    {
        [DataMember(Name = "items", Order = 1)]
        public WorkspaceListItemDTO[] Items { get; set; }
    }
}
