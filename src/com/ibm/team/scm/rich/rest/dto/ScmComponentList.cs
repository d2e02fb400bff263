/*
 * Carries one serializable member, "components", an array of base ScmComponent records, in the
 * shared dto contract namespace.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>
    /// Wrapper for base component records.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponentList : Value
    {
        /// <summary>
        /// Stays null, not empty, when the field is absent.
        /// </summary>
        [DataMember(Name = "components", Order = 1)]
        public ScmComponent[] Components { get; set; }

        public ScmComponentList()
            : base()
        {
        }
    }
}
