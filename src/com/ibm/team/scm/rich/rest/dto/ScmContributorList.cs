/*
 * Wraps an array of ScmContributor records under the "contributors" field of the shared dto
 * contract namespace.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>
    /// Wrapper for a contributor array.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmContributorList : Value
    {
        /// <summary>
        /// Null rather than empty when the server omits the field.
        /// </summary>
        [DataMember(Name = "contributors", Order = 1)]
        public ScmContributor[] Contributors { get; set; }

        public ScmContributorList()
            : base()
        {
        }
    }
}
