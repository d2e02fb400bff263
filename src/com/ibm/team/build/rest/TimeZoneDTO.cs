/*
 * Describes a time zone by an id string and three display names: short, short generic and long
 * generic. It is embedded in each schedule entry, while the parent schedule record keeps only a
 * timeZoneID string.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class TimeZoneDTO : Virtual
    {

        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }

        
        [DataMember(Name = "shortName", Order = 2)]
        public string ShortName { get; set; }

        
        [DataMember(Name = "shortGenericName", Order = 3)]
        public string ShortGenericName { get; set; }

        
        [DataMember(Name = "longGenericName", Order = 4)]
        public string LongGenericName { get; set; }
    }
}
