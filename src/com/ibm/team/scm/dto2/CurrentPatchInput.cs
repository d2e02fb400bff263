/*
 * Wraps an array of versionable change inputs as a single serializable value.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class CurrentPatchInput : Value
    {
        [DataMember(Name = "changes", Order = 1)]
        public VersionableChangeInput[] Changes { get; set; }
    }
}
