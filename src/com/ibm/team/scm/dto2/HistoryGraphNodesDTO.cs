/*
 * Wraps an array of history graph nodes, serialized in array order.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class HistoryGraphNodesDTO : Value
    {
        [DataMember(Name = "nodes", Order = 1)]
        public HistoryGraphNodeDTO[] Nodes { get; set; }
    }
}
