/*
 * Adds a workspace operation descriptor, serialized as operation, after the members inherited from
 * the replication parameter.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class DescribeReplicationParameter : ReplicationParameter
    {
        [DataMember(Name = "operation", Order = 1)]
        public WorkspaceOperationDescriptor Operation { get; set; }
    }
}
