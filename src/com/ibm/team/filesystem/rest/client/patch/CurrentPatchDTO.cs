using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.patch
{
    /// <summary>
    /// The change set currently being ported, with the changes still to inspect.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
    public class CurrentPatchDTO : Value
    {
        [DataMember(Name = "source", Order = 1)]
        public ChangeSetSourceDTO Source { get; set; }

        [DataMember(Name = "targetChangeSetId", Order = 2)]
        public string TargetChangeSetId { get; set; }

        [DataMember(Name = "changes", Order = 3)]
        public VersionableChangeDTO[] Changes { get; set; }
    }
}
