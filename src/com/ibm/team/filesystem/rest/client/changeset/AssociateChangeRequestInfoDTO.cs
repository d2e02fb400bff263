/*
 * Carries the service URL and label of a project link target as the daemon returns them. Both are
 * plain strings, read by DataContract serialization under the camelCase names given.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class AssociateChangeRequestInfoDTO : Value
    {
        [DataMember(Name = "projectLinkTargetServiceUrl", Order = 1)]
        public string ProjectLinkTargetServiceUrl { get; set; }

        [DataMember(Name = "projectLinkLabel", Order = 2)]
        public string ProjectLinkLabel { get; set; }
    }
}
