using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.dto
{
    /// <summary>
    /// The root folder entries of one component of a workspace.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ComponentizedFolderEntryReport : Value
    {
        [DataMember(Name = "component", Order = 1)]
        public IComponentHandle Component { get; set; }

        [DataMember(Name = "report", Order = 2)]
        public FolderEntryReport Report { get; set; }
    }
}
