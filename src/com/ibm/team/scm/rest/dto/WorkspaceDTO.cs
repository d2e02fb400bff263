using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>
    /// A workspace or stream with its components and flow targets.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class WorkspaceDTO : com.ibm.team.repository.Virtual
    {
        [DataMember(Name = "workspace", Order = 1)]
        public Workspace Workspace { get; set; }

        [DataMember(Name = "components", Order = 2)]
        public Component[] Components { get; set; }

        [DataMember(Name = "flowTargets", Order = 3)]
        public Workspace[] FlowTargets { get; set; }
    }
}
