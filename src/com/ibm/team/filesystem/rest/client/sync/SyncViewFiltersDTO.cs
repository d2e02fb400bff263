/*
 * Three filter settings read from the daemon. The two flags read false when missing, and
 * MaxNumberChangesShownInChangeSet reads 0 when missing. No range check on the count happens here.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class SyncViewFiltersDTO : Value
    {
        [DataMember(Name = "showAllBaselines", Order = 1)]
        public bool ShowAllBaselines { get; set; }

        [DataMember(Name = "maxNumberChangesShownInChangeSet", Order = 2)]
        public int MaxNumberChangesShownInChangeSet { get; set; }

        [DataMember(Name = "allFlowTargets", Order = 3)]
        public bool AllFlowTargets { get; set; }
    }
}
