/*
 * A name and value string pair: because both are strings, any typed configuration value travels in
 * its text form.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class ConfigurationPropertyDTO : Virtual
    {

        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }

        
        [DataMember(Name = "value", Order = 2)]
        public string Value { get; set; }
    }
}
