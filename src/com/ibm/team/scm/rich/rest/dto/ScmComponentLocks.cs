/*
 * Value object grouping lock entries under one component handle: a list of ScmContributorLocks,
 * each pairing a contributor with versionable handles, plus a lock time held as a long.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponentLocks : Value
    {

        [DataMember(Name="component", Order=1)]
        public IComponentHandle Component
        {
            get;
            set;
        }


        /// <summary>
        /// A List rather than an array, so entries can be appended after construction.
        /// </summary>
        [DataMember(Name="contributorLocks", Order=2)]
        public List<ScmContributorLocks> ContributorLocks
        {
            get;
            set;
        }


        [DataMember(Name="lockTime", Order=3)]
        public long LockTime
        {
            get;
            set;
        }

    }

}
