using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>
    /// Carries a DataContract attribute, so it uses the contract's namespace and naming.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponentList2 : Value
    {
        [DataMember(Name = "components", Order = 1)]
        public ScmComponent[] Components { get; set; }

        public ScmComponentList2()
            : base()
        {
        }
    }
}
