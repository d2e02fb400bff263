/*
 * Data contract wrapping an array of change sets under changeSets; the array is null when that
 * member is absent.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmChangeSetList : Value
    {
        [DataMember(Name = "changeSets", Order = 1)]
        public ScmChangeSet[] ChangeSets { get; set; }

        public ScmChangeSetList()
            : base()
        {
        }
    }
}
