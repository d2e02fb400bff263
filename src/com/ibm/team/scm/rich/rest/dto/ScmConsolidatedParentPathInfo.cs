/*
 * Records, for one parent folder item id, its candidate path strings, whether a path exists in the
 * context, and which candidate is preferred.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>
    /// Possible paths for a parent folder.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedParentPathInfo : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public String ItemId { get; set; }
        /// <summary>
        /// BestPathIndex picks from this array, e.g. PossiblePaths ["/a","/b"] with BestPathIndex 1
        /// gives "/b".
        /// </summary>
        [DataMember(Name = "possiblePaths", Order = 2)]
        public String[] PossiblePaths { get; set; }
        /// <summary>
        /// An absent field deserializes as false.
        /// </summary>
        [DataMember(Name = "pathInContext", Order = 3)]
        public bool PathInContext { get; set; }
        /// <summary>
        /// Index into PossiblePaths for the preferred path.
        /// </summary>
        [DataMember(Name = "bestPathIndex", Order = 4)]
        public int BestPathIndex { get; set; }

        public ScmConsolidatedParentPathInfo()
            : base()
        {
        }
    }
}
