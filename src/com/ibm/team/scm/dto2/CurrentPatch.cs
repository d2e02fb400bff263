/*
 * Describes a patch within a workspace and component: its change-set source, a target change-set
 * id and a collection of versionable changes.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class CurrentPatch : Value
    {
        [DataMember(Name = "workspace", Order = 1)]
        public Workspace Workspace { get; set; }
        [DataMember(Name = "component", Order = 2)]
        public Component Component { get; set; }
        [DataMember(Name = "source", Order = 3)]
        public ChangeSetSource Source { get; set; }
        [DataMember(Name = "targetChangeSetId", Order = 4)]
        public string TargetChangeSetId { get; set; }
        /// <summary>
        /// Although named a map, the member is an array of VersionableChangeEntry, so the
        /// serializer writes it as a list.
        /// </summary>
        [DataMember(Name = "versionableChangesMap", Order = 5)]
        public VersionableChangeEntry[] VersionableChangesMap { get; set; }
    }
}
