using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>
    /// The filters of the sync view.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class SyncViewFiltersDTO : Value
    {
        [DataMember(Name = "allFlowTargets", Order = 1)]
        public bool AllFlowTargets { get; set; }

        [DataMember(Name = "showAllBaselines", Order = 2)]
        public bool ShowAllBaselines { get; set; }

        [DataMember(Name = "maxNumberChangesShownInChangeSet", Order = 3)]
        public int MaxNumberChangesShownInChangeSet { get; set; }
    }
}
