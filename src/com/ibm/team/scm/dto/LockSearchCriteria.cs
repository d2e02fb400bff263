using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

using com.ibm.team.scm.dto2;

namespace com.ibm.team.scm.dto
{
    /// <summary>
    /// Lock search. Every criterion that is set narrows the result further.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class LockSearchCriteria : Value
    {
        /// <summary>
        ///  The following criteria should be used in a conjunctive manner (i.e., AND)
        /// </summary>

        [DataMember(Name = "components", Order = 1)]
        public IComponentHandle[] Components { get; set; }

        /// <summary>
        /// Streams to search, given as workspace handles.
        /// </summary>
        [DataMember(Name = "streams", Order = 2)]
        public IWorkspaceHandle[] Streams { get; set; }

        [DataMember(Name = "owner", Order = 3)]
        public IContributorHandle Owner { get; set; }

        [DataMember(Name = "versionables", Order = 4)]
        public IVersionableHandle[] Versionables { get; set; }

        /// <summary>
        ///  Filters the result on the name of the lock.  The nameFilter pattern is expected to be a regex pattern
        ///  using ICU style regex. However as a convenience a '*' may be used as a wildcard in place of the
        ///  regex-like expression '.*'. "base concept" not supported fully by the server in the initial release; i.e.,
        ///  all hits may not be base concepts in CC368 and 372. The most static properties of the lock can be
        ///  overridden, specifically isBaseConcept and ability to have a shadow.
        /// </summary>

        [DataMember(Name = "optionalNameFilter", Order = 5)]
        public NameFilter OptionalNameFilter { get; set; }
    }
}
