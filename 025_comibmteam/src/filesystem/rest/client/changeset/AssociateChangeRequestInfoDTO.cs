using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>
    /// A project that change requests (work items) can be linked from: its label and the service that picks them.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class AssociateChangeRequestInfoDTO : Value
    {
        [DataMember(Name = "projectLinkLabel", Order = 1)]
        public string ProjectLinkLabel { get; set; }

        [DataMember(Name = "projectLinkTargetServiceUrl", Order = 2)]
        public string ProjectLinkTargetServiceUrl { get; set; }
    }
}
