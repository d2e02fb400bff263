/*
 * Gathers four arrays: per-workspace live data, active change sets, baseline sets and active
 * history graph nodes. Each LiveWorkspaceData holds its eras through LiveEraWrapper, so the
 * workspace data nests three levels deep.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.scm.dto2;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class LiveDataCollection : Value
    {
        [DataMember(Name = "workspaceData", Order = 1)]
        public LiveWorkspaceData[] WorkspaceData { get; set; }

        [DataMember(Name = "activeChangeSets", Order = 2)]
        public ChangeSet[] ActiveChangeSets { get; set; }

        [DataMember(Name = "baselineSets", Order = 3)]
        public BaselineSet[] BaselineSets { get; set; }

        [DataMember(Name = "activeHistoryGraphNodes", Order = 4)]
        public HistoryGraphNodeDTO[] ActiveHistoryGraphNodes { get; set; }
    }
}
