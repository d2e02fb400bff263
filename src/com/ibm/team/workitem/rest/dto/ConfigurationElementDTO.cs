using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>
    /// A global configuration, named by its URL.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ConfigurationElementDTO : Value
    {
        [DataMember(Name = "url", Order = 1)]
        public string Url { get; set; }
    }
}
