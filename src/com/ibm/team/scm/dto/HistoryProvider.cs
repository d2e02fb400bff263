/*
 * Carries a workspace-component pair, change history and baseline handles, and a graph node id
 * string. It has the same members as ConfigurationProvider except the configuration handle, so
 * graphNodeId is Order 4 here rather than 5.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.scm.dto2;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class HistoryProvider : Value
    {
        [DataMember(Name = "workspaceComponentPair", Order = 1)]
        public WorkspaceComponentPair WorkspaceComponentPair { get; set; }

        [DataMember(Name = "changeHistory", Order = 2)]
        public IChangeHistoryHandle ChangeHistory { get; set; }

        [DataMember(Name = "baseline", Order = 3)]
        public IBaselineHandle Baseline { get; set; }

        [DataMember(Name = "graphNodeId", Order = 4)]
        public string GraphNodeId { get; set; }
    }
}
