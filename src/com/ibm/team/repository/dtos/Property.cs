using System.Runtime.Serialization;

namespace com.ibm.team.repository.dtos
{
    /// <summary>
    /// A key/value pair attached to an item (components, baselines, change sets…).
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository.dtos")]
    public class Property : Value
    {
        [DataMember(Name = "key", Order = 1)]
        public string Key { get; set; }

        [DataMember(Name = "value", Order = 2)]
        public string Value { get; set; }
    }
}
