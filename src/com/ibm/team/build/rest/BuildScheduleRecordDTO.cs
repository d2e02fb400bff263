/*
 * Data contract for a build definition's schedule: whether it is enabled, a time zone ID string,
 * and the list of entries, each a BuildScheduleRecordEntryDTO carrying its own time, days and
 * properties.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildScheduleRecordDTO : Virtual
    {

        [DataMember(Name = "buildDefinition", Order = 1)]
        public BuildDefinition BuildDefinition { get; set; }

        
        [DataMember(Name = "scheduleEnabled", Order = 2)]
        public bool ScheduleEnabled { get; set; }

        
        [DataMember(Name = "timeZoneID", Order = 3)]
        public string TimeZoneID { get; set; }

        
        [DataMember(Name = "entries", Order = 4)]
        public BuildScheduleRecordEntryDTO[] Entries { get; set; }
    }
}
