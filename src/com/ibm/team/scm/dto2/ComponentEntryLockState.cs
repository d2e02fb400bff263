/*
 * Carries a workspace id, a component id and a numeric lock state as one data contract value,
 * whose wire names and order come from the attributes rather than the property names.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ComponentEntryLockState : Value
    {
        [DataMember(Name = "workspaceId", Order = 1)]
        public string WorkspaceId { get; set; }
        [DataMember(Name = "componentId", Order = 2)]
        public string ComponentId { get; set; }
        [DataMember(Name = "lockState", Order = 3)]
        public long LockState { get; set; }
    }
}
