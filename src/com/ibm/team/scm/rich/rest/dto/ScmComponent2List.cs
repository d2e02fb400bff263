/*
 * Data contract wrapping an array of extended components, so readScope and readDefersTo travel
 * with each entry under components.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponent2List : Value
    {
        [DataMember(Name = "components", Order = 1)]
        public ScmComponent2[] Components { get; set; }

        public ScmComponent2List()
            : base()
        {
        }
    }
}
