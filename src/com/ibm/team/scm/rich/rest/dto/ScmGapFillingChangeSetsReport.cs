/*
 * Pairs a base ScmComponent record with an ScmChangeSetList wrapper, so the change sets sit one
 * level down, in Changes.ChangeSets.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>
    /// A component paired with the change sets for it.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmGapFillingChangeSetsReport : Value
    {
        [DataMember(Name = "component", Order = 1)]
        public ScmComponent Component { get; set; }
        /// <summary>
        /// Needs two null checks, because Changes and its ChangeSets array may each be absent.
        /// </summary>
        [DataMember(Name = "changes", Order = 2)]
        public ScmChangeSetList Changes { get; set; }

        public ScmGapFillingChangeSetsReport()
            : base()
        {
        }
    }
}
