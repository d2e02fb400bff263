/*
 * Pairs an integer flow kind with a target workspace handle, serialized as flowKind and then
 * target. An unset kind is 0.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class FlowFilter : Value
    {
        [DataMember(Name = "flowKind", Order = 1)]
        public int FlowKind { get; set; }

        [DataMember(Name = "target", Order = 2)]
        public IWorkspaceHandle Target { get; set; }
    }
}
