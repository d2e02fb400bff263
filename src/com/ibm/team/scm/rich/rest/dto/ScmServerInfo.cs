/*
 * Data contract carrying a single server flag, componentHierarchiesEnabled; when the member is
 * absent it deserializes as false, the same as a disabled value.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmServerInfo : Value
    {
        [DataMember(Name = "componentHierarchiesEnabled", Order = 1)]
        public bool ComponentHierarchiesEnabled { get; set; }

        public ScmServerInfo()
            : base()
        {
        }
    }
}
