/*
 * Describes a file contribution to a build result: label, status, content URI and ID, component,
 * filename, link, contribution type and the owning result's item ID. Every member is a string,
 * including buildResultItemId, which refers to the result by ID text rather than by the handle
 * objects the other DTOs here use.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class FileContributionDTO : Virtual
    {

        [DataMember(Name = "label", Order = 1)]
        public string Label { get; set; }

        
        [DataMember(Name = "status", Order = 2)]
        public string Status { get; set; }

        
        [DataMember(Name = "contentUri", Order = 3)]
        public string ContentUri { get; set; }

        
        [DataMember(Name = "contentId", Order = 4)]
        public string ContentId { get; set; }

        
        [DataMember(Name = "componentName", Order = 5)]
        public string ComponentName { get; set; }

        
        [DataMember(Name = "filename", Order = 6)]
        public string Filename { get; set; }

        
        [DataMember(Name = "linkUri", Order = 7)]
        public string LinkUri { get; set; }

        
        /// <summary>
        /// ContributionType is free text, and no set of values is fixed here.
        /// </summary>
        [DataMember(Name = "contributionType", Order = 8)]
        public string ContributionType { get; set; }

        
        [DataMember(Name = "buildResultItemId", Order = 9)]
        public string BuildResultItemId { get; set; }

        
        [DataMember(Name = "internalId", Order = 10)]
        public string InternalId { get; set; }
    }
}
