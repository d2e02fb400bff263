/*
 * Groups a contributor handle with an array of versionable handles, serialized as contributor and
 * then versionables. The array is null if it was never assigned.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ContributorLocks : Value
    {
        [DataMember(Name = "contributor", Order = 1)]
        public IContributorHandle Contributor { get; set; }

        [DataMember(Name = "versionables", Order = 2)]
        public IVersionableHandle[] Versionables { get; set; }
    }
}
