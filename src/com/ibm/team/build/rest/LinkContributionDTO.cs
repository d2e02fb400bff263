/*
 * Describes a link contribution to a build result: label, link URI, component name, the owning
 * result's item ID and an internal ID, all as strings. It holds the same link fields as
 * FileContributionDTO but not its file, content, status or type members.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class LinkContributionDTO : Virtual
    {

        [DataMember(Name = "label", Order = 1)]
        public string Label { get; set; }

        
        [DataMember(Name = "linkUri", Order = 2)]
        public string LinkUri { get; set; }

        
        [DataMember(Name = "componentName", Order = 3)]
        public string ComponentName { get; set; }

        
        [DataMember(Name = "buildResultItemId", Order = 4)]
        public string BuildResultItemId { get; set; }

        
        [DataMember(Name = "internalId", Order = 5)]
        public string InternalId { get; set; }
    }
}
