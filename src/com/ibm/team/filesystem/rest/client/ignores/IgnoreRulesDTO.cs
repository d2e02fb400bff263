using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.ignores
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.ignores")]
    public class IgnoreRulesDTO : Value
    {
        [DataMember(Name = "rules", Order = 1)]
        public IgnoreRuleDTO[] Rules { get; set; }
    }
}
