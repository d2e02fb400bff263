/*
 * Adds baseline ids after everything inherited; despite Order = 1, baselineItemIds serializes
 * fifth, following the four members of the two base classes.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmChangeSetLocationsEntry3 : ScmChangeSetLocationsEntry2
    {
        [DataMember(Name = "baselineItemIds", Order = 1)]
        public String[] BaselineItemIds { get; set; }

        public ScmChangeSetLocationsEntry3()
            : base()
        {
        }
    }
}
