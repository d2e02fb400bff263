/*
 * Lists the possible path strings for a parent, a flag for whether a path is in context, and a
 * best-path index.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedParentPathInfo : Value
    {
        [DataMember(Name = "possiblePaths", Order = 1)]
        public string[] PossiblePaths { get; set; }
        [DataMember(Name = "pathInContext", Order = 2)]
        public bool PathInContext { get; set; }
        /// <summary>
        /// An int, so it reads as 0 when absent. Nothing here checks it against the length of
        /// PossiblePaths.
        /// </summary>
        [DataMember(Name = "bestPathIndex", Order = 3)]
        public int BestPathIndex { get; set; }
    }
}
