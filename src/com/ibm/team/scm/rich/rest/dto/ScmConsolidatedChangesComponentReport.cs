/*
 * Data contract for one component's part of a consolidated changes report: per-item changes,
 * change set and parent infos, component name and id, plus completeness and paging fields.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedChangesComponentReport : Value
    {
        [DataMember(Name = "itemChanges", Order = 1)]
        public ScmConsolidatedItemChanges[] ItemChanges { get; set; }
        [DataMember(Name = "changeSetInfos", Order = 2)]
        public ScmConsolidatedChangeSetInfo[] ChangeSetInfos { get; set; }
        [DataMember(Name = "parentInfos", Order = 3)]
        public ScmConsolidatedParentInfo[] ParentInfos { get; set; }
        /// <summary>
        /// Value-type members such as this bool, inaccessibleCount and nextPageDescriptor
        /// deserialize to false or 0 when absent, so a missing value looks the same as an explicit
        /// one.
        /// </summary>
        [DataMember(Name = "complete", Order = 4)]
        public bool Complete { get; set; }
        [DataMember(Name = "inaccessibleCount", Order = 5)]
        public long InaccessibleCount { get; set; }
        [DataMember(Name = "nextPageDescriptor", Order = 6)]
        public int NextPageDescriptor { get; set; }
        [DataMember(Name = "componentName", Order = 7)]
        public String ComponentName { get; set; }
        [DataMember(Name = "componentId", Order = 8)]
        public String ComponentId { get; set; }

        public ScmConsolidatedChangesComponentReport()
            : base()
        {
        }
    }
}
