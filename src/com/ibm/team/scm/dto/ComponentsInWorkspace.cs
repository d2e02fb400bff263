/*
 * Associates one workspace handle with an array of component handles, serialized as workspace and
 * then components.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;


namespace com.ibm.team.scm.dto {

    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ComponentsInWorkspace : Value {

        [DataMember(Name = "workspace", Order = 1)]
        public IWorkspaceHandle Workspace { get; set; }

        [DataMember(Name = "components", Order = 2)]
        public IComponentHandle[] Components { get; set; }
	}
}
