/*
 * Locates a versionable item through the workspace and component handles that hold it, the
 * versionable handle itself and a path string. They serialize in that order, and none of them is
 * checked.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ItemInfoData : Value
    {
        [DataMember(Name = "workspace", Order = 1)]
        public IWorkspaceHandle Workspace { get; set; }

        [DataMember(Name = "component", Order = 2)]
        public IComponentHandle Component { get; set; }

        [DataMember(Name = "versionable", Order = 3)]
        public IVersionableHandle Versionable { get; set; }

        [DataMember(Name = "path", Order = 4)]
        public string Path { get; set; }
    }
}
