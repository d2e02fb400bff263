using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>
    /// Carries no DataContract attribute, so it does not use the contract's namespace and naming.
    /// </summary>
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
