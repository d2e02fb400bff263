/*
 * Pairs one contributor handle with a list of versionable handles; ScmComponentLocks holds a list
 * of these for a component. Duplicate handles in the list are not prevented here.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmContributorLocks : Value
    {

        [DataMember(Name="contributor", Order=1)]
        public IContributorHandle Contributor
        {
            get;
            set;
        }


        [DataMember(Name="versionables", Order=2)]
        public List<IVersionableHandle> Versionables
        {
            get;
            set;
        }

    }

}
