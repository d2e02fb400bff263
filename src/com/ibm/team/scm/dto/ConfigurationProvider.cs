/*
 * Serializable value that carries a workspace-component pair, change history, baseline and
 * configuration handles, and a graph node id string, written in that order. Nothing in the type
 * requires any of them to be set or ties them together, so a reader must check each one for null.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.scm.dto2;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ConfigurationProvider : Value
    {
        [DataMember(Name = "workspaceComponentPair", Order = 1)]
        public WorkspaceComponentPair WorkspaceComponentPair { get; set; }

        [DataMember(Name = "changeHistory", Order = 2)]
        public IChangeHistoryHandle ChangeHistory { get; set; }

        [DataMember(Name = "baseline", Order = 3)]
        public IBaselineHandle Baseline { get; set; }

        [DataMember(Name = "configuration", Order = 4)]
        public IConfigurationHandle Configuration { get; set; }

        [DataMember(Name = "graphNodeId", Order = 5)]
        public string GraphNodeId { get; set; }
    }
}
