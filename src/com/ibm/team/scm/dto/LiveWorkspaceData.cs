/*
 * Pairs a workspace item with its live eras, each one a component entry plus a change history,
 * serialized as liveEras and then workspace.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class LiveWorkspaceData : Value
    {
        [DataMember(Name = "liveEras", Order = 1)]
        public LiveEraWrapper[] LiveEras { get; set; }

        [DataMember(Name = "workspace", Order = 2)]
        public Workspace Workspace { get; set; }
    }
}
