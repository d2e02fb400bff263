/*
 * Pairs a workspace operation descriptor with an array of per-component versionable lists named
 * errors, serialized as operation and then errors.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class GapDescription : Value
    {
        [DataMember(Name = "operation", Order = 1)]
        public WorkspaceOperationDescriptor Operation { get; set; }

        [DataMember(Name = "errors", Order = 2)]
        public ComponentToVersionables[] Errors { get; set; }
    }
}
