/*
 * Wraps location entries typed as the base class; derived Entry2 or Entry3 instances placed here
 * serialize only if the serializer knows those types.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmChangeSetLocationsResult : Value
    {
        [DataMember(Name = "entries", Order = 1)]
        public ScmChangeSetLocationsEntry[] Entries { get; set; }

        public ScmChangeSetLocationsResult()
            : base()
        {
        }
    }
}
