/*
 * Holds one state of an item: its state id, two indices resolved against the containing item's
 * arrays, and a versionable identifier.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>
    /// State snapshot. NameIndex and ParentIndex refer to arrays in the containing item changes.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedStateInfo : Value
    {
        [DataMember(Name = "stateId", Order = 1)]
        public String StateId { get; set; }
        /// <summary>
        /// Looked up in the item's Names, e.g. Names ["old","new"] with NameIndex 0 gives "old".
        /// </summary>
        [DataMember(Name = "nameIndex", Order = 2)]
        public int NameIndex { get; set; }
        /// <summary>
        /// Looked up in ParentIds the same way.
        /// </summary>
        [DataMember(Name = "parentIndex", Order = 3)]
        public int ParentIndex { get; set; }
        [DataMember(Name = "versionableIdentifier", Order = 4)]
        public ScmVersionableIdentifier VersionableIdentifier { get; set; }

        public ScmConsolidatedStateInfo()
            : base()
        {
        }
    }
}
