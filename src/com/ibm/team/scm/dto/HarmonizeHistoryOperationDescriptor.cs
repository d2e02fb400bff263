/*
 * Extends the workspace operation descriptor with one component handle, serialized as component
 * after the inherited members.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class HarmonizeHistoryOperationDescriptor : WorkspaceOperationDescriptor
    {
        [DataMember(Name = "component", Order = 1)]
        public IComponentHandle Component { get; set; }
    }
}
